namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>A past tournament whose metric falls in one level of the scale, shown as an example.</summary>
public class TournamentPreviewEloMetricExampleTournamentDto
{
    /// <summary>Level of the scale, 0–4 (see TournamentPreviewEloMetricScale).</summary>
    public int LevelIndex { get; set; }

    public int TournamentId { get; set; }

    public string? TournamentName { get; set; }

    public double MetricValue { get; set; }
}
