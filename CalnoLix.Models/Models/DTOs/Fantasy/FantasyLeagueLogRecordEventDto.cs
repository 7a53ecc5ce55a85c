namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>
/// One scoring event of a log record: a table event (EventTypeId set), an artifact trigger
/// (ApprovedArtifactId set) or an advisor trigger (ApprovedAdvisorId set).
/// </summary>
public class FantasyLeagueLogRecordEventDto
{
    public int? EventTypeId { get; set; }

    public int? ApprovedArtifactId { get; set; }

    public int? ApprovedAdvisorId { get; set; }

    public string EventName { get; set; } = string.Empty;

    /// <summary>Points credited, table events already multiplied by the slot coefficient.</summary>
    public decimal? Points { get; set; }

    public string? Notes { get; set; }

    public decimal CalculatePoints() => Points ?? 0m;
}
