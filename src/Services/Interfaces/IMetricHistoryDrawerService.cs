/*
 * Lets code ask for the metric history drawer to open: callers pass a request to RequestOpenAsync,
 * and listeners subscribe to OpenRequested.
 */
using System;
using System.Threading.Tasks;

using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.WebUI.Services.Interfaces
{
    public interface IMetricHistoryDrawerService
    {
        event Func<MetricHistoryDrawerOpenRequest, Task>? OpenRequested;

        Task RequestOpenAsync(MetricHistoryDrawerOpenRequest request);
    }
}
