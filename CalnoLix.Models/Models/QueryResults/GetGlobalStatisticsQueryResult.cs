using CalnoLix.Models.DTOs.GlobalStatistics;

namespace CalnoLix.Models.QueryResults;

public class GetGlobalStatisticsQueryResult
{
    public GlobalStatisticsDto? GlobalStatistics { get; set; }

    /// <summary>
    /// For each metric key, a few random players at each percentile rank of that metric.
    /// </summary>
    public Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>>? PercentileRankRandomPlayers { get; set; }
}
