using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>Percentile scale of a tournament Elo metric for one group of tournament sizes.</summary>
public class TournamentPreviewEloMetricGroupStatisticsDto
{
    public TournamentPreviewEloMetricScaleDefinition? Scale { get; set; }

    /// <summary>At most one example per level.</summary>
    public List<TournamentPreviewEloMetricExampleTournamentDto> Examples { get; set; } = new();
}
