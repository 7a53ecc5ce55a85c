/*
 * Looks up the report named by the 'name' query parameter in the full report list and blocks
 * premium reports for users without subscription access. On success it stores the report's URL and
 * logs an open event. Each failure sets errorText and returns early, so reportUrl stays null and
 * no telemetry is sent.
 */
using CalnoLix.Models.Commands.Telemetry;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages;

public partial class ReportViewer : BaseViewPage
{
    [SupplyParameterFromQuery(Name = "name")]
    public string? ReportName { get; set; }

    private string? reportUrl;
    private string? errorText;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Whitespace-only names count as missing, so no query is issued.
        if (string.IsNullOrWhiteSpace(ReportName))
        {
            errorText = "Не указан параметр 'name'";
            return;
        }

        var reportsResult = await ReportsQueryHandler.Handle(new SelectAllGeneralStatisticsReportsQuery());
        // Case is ignored, so ?name=sales matches a report named Sales. With duplicate names, the
        // first in list order wins. A null result gives a null report and the not-found message.
        var report = reportsResult?.Reports.FirstOrDefault(v =>
            string.Equals(v.Name, ReportName, StringComparison.OrdinalIgnoreCase));

        if (report is null)
        {
            errorText = $"Отчёт '{ReportName}' не найден";
            return;
        }

        // This check runs before reportUrl is set, so a blocked report's URL never reaches the
        // page or telemetry.
        if (ReportsAccessHelper.IsPremiumReport(report) && !HasPremiumAccess())
        {
            Snackbar.Add("Этот отчёт доступен только по подписке.", MudBlazor.Severity.Warning);
            await OpenSubscribeDialog();
            errorText = "Этот отчёт доступен только по подписке.";
            StateHasChanged();
            return;
        }

        reportUrl = report.Url;

        await TrySendTelemetryAsync();
    }

    private async Task TrySendTelemetryAsync()
    {
        // Failures are caught and written to the console so they never abort page initialization.
        try
        {
            // Timestamp is UTC Unix milliseconds. UserEmail is null when CurrentUser is null.
            var payload = new ReportOpenDto
            {
                ReportName = ReportName,
                ReportUrl = reportUrl,
                Url = NavigationManager.Uri,
                UserEmail = CurrentUser?.Email,
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            var command = new LogReportOpenCommand
            {
                Payload = payload,
            };
            await LogReportOpenCommandHandler.Handle(command);
        }
        catch (Exception ex)
        {
            await Console.Error.WriteLineAsync($"Failed to send telemetry for report '{ReportName}' with url '{reportUrl}': {ex.Message}");
        }
    }

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IBrowserCommandHandler<LogReportOpenCommand, int> LogReportOpenCommandHandler { get; set; } = null!;
    [Inject] private IBrowserQueryHandler<SelectAllGeneralStatisticsReportsQuery, CalnoLix.Models.QueryResults.SelectAllGeneralStatisticsReportsQueryResult?> ReportsQueryHandler { get; set; } = null!;
}
