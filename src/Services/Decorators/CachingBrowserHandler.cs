/*
 * Decorates a query handler with a browser local-storage cache. Each call first asks the cache
 * cleaner to purge outdated entries, then looks for a result under a key made from the prefix and
 * the serialized query. On a miss or a forced refresh it calls the wrapped handler and stores the
 * result with an expiry. Read and write errors are only printed to the console, so storage
 * problems fall through to the wrapped handler instead of failing the query.
 */
using Blazored.LocalStorage;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.Interfaces;
using System.Collections.Concurrent;

namespace CalnoLix.WebUI.Services.Decorators;

public class CachingBrowserHandler<TQuery, TResponse> : IBrowserQueryHandler<TQuery, TResponse>
    where TQuery : IQuery
{
    protected readonly IBrowserQueryHandler<TQuery, TResponse> Decorated;
    protected readonly ILocalStorageService LocalStorage;
    protected readonly ICacheCleaner CacheCleaner;
    protected readonly string CachePrefix;
    /// <summary>
    /// How long a stored result stays valid; it is 15 minutes when the constructor receives null.
    /// </summary>
    protected readonly TimeSpan CacheLifetime;

    private static TimeSpan DefaultCacheLifetime => TimeSpan.FromMinutes(15);

    public CachingBrowserHandler(
        IBrowserQueryHandler<TQuery, TResponse> decorated,
        ILocalStorageService localStorage,
        ICacheCleaner cacheCleaner,
        string cachePrefix,
        TimeSpan? cacheLifetime = null)
    {
        Decorated = decorated;
        LocalStorage = localStorage;
        CacheCleaner = cacheCleaner;
        CachePrefix = cachePrefix;
        CacheLifetime = cacheLifetime ?? DefaultCacheLifetime;
    }

    public virtual async Task<TResponse> Handle(TQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        await CacheCleaner.CleanOutdatedCacheAsync();

        // Example: prefix p and a query serializing to {"Id":3} give the key p:{"Id":3}, so
        // queries that serialize the same share one entry.
        var cacheKey = CachePrefix + ":" + query.Serialize();

        if (!forceRefresh)
        {
            CachedItem<TResponse>? cachedItem = null;
            try
            {
                cachedItem = await LocalStorage.GetItemAsync<CachedItem<TResponse>>(cacheKey);
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error reading cache item {cacheKey}: {e.Message}");
            }

            // An entry counts only while its UTC expiry is still in the future; an expired entry
            // is ignored here but not removed.
            if (cachedItem != null && cachedItem.Expiry > DateTime.UtcNow)
            {
                return cachedItem.Value;
            }
        }

        // forceRefresh is passed on, so lower handlers can skip their own caches too.
        var response = await Decorated.Handle(query, forceRefresh, token);

        // Null and default results are not stored, so for value types a zero or false result is
        // fetched again on every call.
        if (response != null && !EqualityComparer<TResponse>.Default.Equals(response, default))
        {
            // A pending result whose status is anything other than NotOutdated is returned without
            // being cached, so the next call asks the server again.
            if (response is PendingQueryResult pending && pending.ObjectStatus != PendingQueryResult.PendingObjectStatus.NotOutdated)
            {
                return response;
            }

            try
            {
                await LocalStorage.SetItemAsync(cacheKey, new CachedItem<TResponse>
                {
                    Value = response,
                    Expiry = DateTime.UtcNow.Add(CacheLifetime)
                });
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error writing cache item {cacheKey}: {e.Message}");
            }
        }

        return response;
    }
}
