namespace CalnoLix.Models.Queries;

public class SelectPlayersGroupSpecificRoleStatisticsQuery : IQuery
{
}
