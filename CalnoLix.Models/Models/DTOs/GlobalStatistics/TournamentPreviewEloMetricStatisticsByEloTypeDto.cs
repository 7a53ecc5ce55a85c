namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>Scales of the tournament preview metrics for one Elo type, one entry per size group.</summary>
public class TournamentPreviewEloMetricStatisticsByEloTypeDto
{
    public MafiaEloType EloType { get; set; }

    public List<TournamentPreviewEloMetricGroupStatisticsDto> AverageEloGroupStatistics { get; set; } = new();

    public List<TournamentPreviewEloMetricGroupStatisticsDto> MedianEloGroupStatistics { get; set; } = new();

    public List<TournamentPreviewEloMetricGroupStatisticsDto> SumEloGroupStatistics { get; set; } = new();

    public List<TournamentPreviewEloMetricGroupStatisticsDto> StdDevGroupStatistics { get; set; } = new();
}
