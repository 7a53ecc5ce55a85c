namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// A sample player of a percentile group, with the metric value that put them there and the
/// period and organization the metric was counted for.
/// </summary>
public class MafiaPlayerMetricInfoDto
{
    public int PlayerId { get; set; }
    public string? Name { get; set; }
    public string? AvatarUrl { get; set; }
    public MafiaOrganizations? Organization { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public double? MetricValue { get; set; }
    public int? MetricGamesCount { get; set; }
}
