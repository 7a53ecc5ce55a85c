/*
 * Carries a request to open the metric history drawer from callers to subscribed handlers. The
 * record bundles the player, metric, filters and display settings, and the service awaits each
 * subscribed handler in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services
{
    /// <summary>
    /// The two statistics dictionaries and MetricCountLabel are optional and default to null.
    /// </summary>
    public sealed record MetricHistoryDrawerOpenRequest(
        int PlayerId,
        PlayerMetricTypeEnum MetricType,
        MafiaRolesEnum? Role,
        MafiaOrganizations[]? Organizations,
        DateTime? DateFrom,
        DateTime? DateTo,
        bool? Online,
        GamesStatus[]? GamesStatuses,
        string Suffix,
        string ChartColor,
        Dictionary<GlobalStatisticsTopEnum, double>? GlobalStats = null,
        Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>? RankRandomPlayers = null,
        string? MetricCountLabel = null);

    public sealed class MetricHistoryDrawerService : IMetricHistoryDrawerService
    {
        public event Func<MetricHistoryDrawerOpenRequest, Task>? OpenRequested;

        public async Task RequestOpenAsync(MetricHistoryDrawerOpenRequest request)
        {
            // Copies the delegate to a local, so subscriptions changing during the call do not
            // affect this dispatch.
            var handler = this.OpenRequested;
            if(handler is null)
            {
                return;
            }

            // Invoking the multicast delegate directly would return only the last handler's task.
            // Walking the invocation list awaits every handler in subscription order, and an
            // exception stops the handlers after it.
            foreach(var callback in handler.GetInvocationList().OfType<Func<MetricHistoryDrawerOpenRequest, Task>>())
            {
                await callback(request);
            }
        }
    }
}
