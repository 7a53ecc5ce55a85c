namespace CalnoLix.Models.Queries;

public class GetGlobalStatisticsQuery : IQuery
{
}
