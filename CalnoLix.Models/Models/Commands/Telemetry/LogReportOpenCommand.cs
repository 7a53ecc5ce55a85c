namespace CalnoLix.Models.Commands.Telemetry;

public class LogReportOpenCommand : ICommand
{
}
