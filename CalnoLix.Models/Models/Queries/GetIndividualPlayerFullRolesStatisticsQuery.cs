namespace CalnoLix.Models.Queries;

public class GetIndividualPlayerFullRolesStatisticsQuery : PendingQuery
{
}
