namespace CalnoLix.Models.QueryResults;

public class SelectPlayersGroupSpecificRoleStatisticsQueryResult
{
}
