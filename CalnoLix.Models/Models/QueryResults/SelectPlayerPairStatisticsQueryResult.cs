namespace CalnoLix.Models.QueryResults;

public class SelectPlayerPairStatisticsQueryResult
{
}
