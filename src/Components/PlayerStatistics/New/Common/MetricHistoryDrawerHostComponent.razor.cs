/*
 * Connects a drawer service to a drawer on the page. On initialization it subscribes to the
 * service's open requests, passes each request's fields unchanged to the drawer's Open call, and
 * unsubscribes when disposed. Requests that arrive while no drawer reference is set are dropped
 * without error.
 */
using Microsoft.AspNetCore.Components;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Common;

public partial class MetricHistoryDrawerHostComponent : IDisposable
{
    private MetricHistoryDrawerComponent? drawer;

    [Inject]
    private IMetricHistoryDrawerService MetricHistoryDrawerService { get; set; } = default!;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        MetricHistoryDrawerService.OpenRequested += OnOpenRequestedAsync;
    }

    private async Task OnOpenRequestedAsync(Services.MetricHistoryDrawerOpenRequest request)
    {
        if (drawer is null)
        {
            return;
        }

        await drawer.Open(
            request.PlayerId,
            request.MetricType,
            request.Role,
            request.Organizations,
            request.DateFrom,
            request.DateTo,
            request.Online,
            request.GamesStatuses,
            request.Suffix,
            request.ChartColor,
            request.GlobalStats,
            request.RankRandomPlayers,
            request.MetricCountLabel);
    }

    public void Dispose()
    {
        // Removing the handler stops the service from calling into this component after it has
        // been disposed.
        MetricHistoryDrawerService.OpenRequested -= OnOpenRequestedAsync;
    }
}
