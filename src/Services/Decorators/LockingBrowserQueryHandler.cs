/*
 * Stops calls for equal serialized queries from running the wrapped handler at the same time. The
 * first caller registers the query's key. Later callers poll every 100 milliseconds until that key
 * is removed, and only then go on.
 */
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.Interfaces;
using System.Collections.Concurrent;

namespace CalnoLix.WebUI.Services.Decorators;

public class LockingBrowserQueryHandler<TQuery, TResult> : IBrowserQueryHandler<TQuery, TResult>
    where TQuery : IQuery
{
    private readonly IBrowserQueryHandler<TQuery, TResult> handler;

    private readonly ConcurrentDictionary<string, string> locks = new();

    public LockingBrowserQueryHandler(IBrowserQueryHandler<TQuery, TResult> handler)
    {
        this.handler = handler;
    }

    public async Task<TResult> Handle(TQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        string lockKey = query.Serialize();

        // TryAdd fails when the key is already present, which means another call for an equal
        // query is still running.
        if (!this.locks.TryAdd(lockKey, string.Empty))
        {
            while (this.locks.ContainsKey(lockKey))
            {
                await Task.Delay(100);
            }
        }

        try
        {
            return await this.handler.Handle(query, forceRefresh, token);
        }
        finally
        {
            // Removed in finally so that waiting callers are released even when the handler
            // throws.
            this.locks.TryRemove(lockKey, out _);
        }
    }
}
