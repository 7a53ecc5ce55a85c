namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// Percentile thresholds (see GlobalStatisticsTopEnum) of the site-wide player metrics. A null
/// dictionary means the statistic is not available. AverageRelativePlace and the placement rates
/// are fractions; YearStarted holds the year of the first game (earlier is better).
/// </summary>
public class GlobalStatisticsDto
{
    public AllRolesGlobalStatisticsDto AllRolesGlobalStatisticsDto { get; set; } = new();
    public CitizenGlobalStatisticsDto CitizenGlobalStatisticsDto { get; set; } = new();
    public SheriffGlobalStatisticsDto SheriffGlobalStatisticsDto { get; set; } = new();
    public MafiaGlobalStatisticsDto MafiaGlobalStatisticsDto { get; set; } = new();
    public DonGlobalStatisticsDto DonGlobalStatisticsDto { get; set; } = new();

    /// <summary>
    /// Citizen and sheriff games together.
    /// </summary>
    public BaseRoleGlobalStatisticsDto? RedGlobalStatisticsDto { get; set; }

    public Dictionary<GlobalStatisticsTopEnum, double>? TotalEloGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? LastYearEloGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AverageRelativePlaceGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? Top1PlacementRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? Top3PlacementRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? Top10PlacementRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, int>? TournamentsCountGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, int>? GamesCountGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, int>? YearStartedGlobalStatistics { get; set; }

    public List<TournamentPreviewEloMetricStatisticsByEloTypeDto> TournamentPreviewStatisticsByEloType { get; set; } = new();
}
