namespace CalnoLix.Models.QueryResults;

public class GetGlobalStatisticsQueryResult
{
}
