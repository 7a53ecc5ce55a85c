namespace CalnoLix.Models.Commands.Telemetry;

/// <summary>
/// Who opened which statistics report, and when (Unix milliseconds).
/// </summary>
public class ReportOpenDto
{
    public string? ReportName { get; set; }

    public string? ReportUrl { get; set; }

    public string Url { get; set; } = string.Empty;

    public string? UserEmail { get; set; }

    public long Timestamp { get; set; }
}
