/*
 * Pairs an asynchronous request method with an event whose Task-returning handlers take the same
 * request type.
 */
namespace CalnoLix.WebUI.Services.Interfaces;

public interface IMetricHistoryDrawerService
{
    event Func<MetricHistoryDrawerOpenRequest, Task>? OpenRequested;

    Task RequestOpenAsync(MetricHistoryDrawerOpenRequest request);
}
