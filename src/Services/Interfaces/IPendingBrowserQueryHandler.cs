/*
 * Handles PendingQuery types and returns a PendingQueryResult that must have a parameterless
 * constructor. It also takes a callback for values of that result type, plus refresh and
 * cancellation options.
 */
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Services.Interfaces;

public interface IPendingBrowserQueryHandler<in TQuery, TResult> where TQuery : PendingQuery
    where TResult : PendingQueryResult, new()
{
    Task<TResult> Handle(
        TQuery query,
        Action<TResult> intermediateCallback,
        bool forceRefresh = false,
        CancellationToken? token = null);
}
