using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services.QueryHandlers;

/// <summary>
/// Универсальный IPendingBrowserQueryHandler для выполнения Cqrs-запросов к BlazerBackend/api/<queryName>
/// - оборачивает query handler, который возвращает Pending-обьекты
/// - производит polling запросы пока результат не начнёт быть IFinal
/// - вызывает callback для каждого полученного результата
/// - возвращает IFinal результат
/// </summary>
public class UniversalPendingBrowserQueryHandler <TQuery, TResult>(
    IBrowserQueryHandler<TQuery, TResult> decoratedHandler,
    int pollingInterval = 1000) : IPendingBrowserQueryHandler<TQuery, TResult> 
    where TQuery : PendingQuery
    where TResult : PendingQueryResult, new()
{
    /// <summary>
    /// Polls the wrapped handler until the result is final (Success, Failed, PremiumRequired or
    /// LimitReached), calling intermediateCallback with
    /// every non-final result. Returns null only after cancellation.
    /// </summary>
    public async Task<TResult?> Handle(TQuery query, Action<TResult> intermediateCallback, bool forceRefresh = false, CancellationToken? token = null)
    {
        var cancel = token ?? CancellationToken.None;
        while (true)
        {
            try
            {
                var result = await decoratedHandler.Handle(query, forceRefresh, cancel);
                // A null or Invalidated result ends polling with an ApplicationException, which is
                // not caught here and reaches the caller.
                if (result == null || (result.ObjectStatus == PendingQueryResult.PendingObjectStatus.Invalidated))
                {
                    throw new ApplicationException($"Не удалось получить Pending обьект.");
                }
                // Failed, PremiumRequired and LimitReached are final too: polling them again cannot change them.
                if (result.ObjectStatus is PendingQueryResult.PendingObjectStatus.Success or PendingQueryResult.PendingObjectStatus.Failed
                    or PendingQueryResult.PendingObjectStatus.PremiumRequired or PendingQueryResult.PendingObjectStatus.LimitReached)
                {
                    return result;
                }
                // The callback runs before the delay, so the UI shows progress as soon as each
                // pending result arrives.
                intermediateCallback(result);
                // Passing the token to Task.Delay lets cancellation interrupt the wait right away
                // instead of after a full interval (default 1000 ms).
                await Task.Delay(pollingInterval, cancel);
            }
            catch (OperationCanceledException)
            {
                // Handle cancellation gracefully.
                break;
            }
        }
        return null;
    }
}
