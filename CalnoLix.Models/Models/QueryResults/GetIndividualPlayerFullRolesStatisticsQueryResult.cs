namespace CalnoLix.Models.QueryResults;

public class GetIndividualPlayerFullRolesStatisticsQueryResult : PendingQueryResult
{
}
