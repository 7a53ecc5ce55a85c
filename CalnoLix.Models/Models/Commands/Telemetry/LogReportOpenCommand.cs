/*
 * Wraps one report-open telemetry record; Payload starts as an empty instance.
 */
namespace CalnoLix.Models.Commands.Telemetry;

public class LogReportOpenCommand : ICommand
{
    public ReportOpenDto Payload { get; set; } = new();
}
