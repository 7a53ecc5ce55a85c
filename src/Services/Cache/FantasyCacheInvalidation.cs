/*
 * Clears cached fantasy league query results. Each name in a fixed list is resolved into a cache
 * key prefix once, when the class is first used. ResetAsync then asks the cache cleaner to drop
 * every entry whose key starts with one of those prefixes, taking them one after another.
 */
using CalnoLix.Models.Cache;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services.Cache;

internal static class FantasyCacheInvalidation
{
    private static readonly string[] cachePrefixes =
    {
        CacheKeyPrefixResolver.Resolve("fantasy_select_league_teams"),
        CacheKeyPrefixResolver.Resolve("fantasy_select_league_user_team"),
        CacheKeyPrefixResolver.Resolve("fantasy_get_league"),
        CacheKeyPrefixResolver.Resolve("fantasy_search_league_team_by_name"),
        // A registration or a deleted league user changes the count the admin's pager reads.
        CacheKeyPrefixResolver.Resolve("select_league_teams_count")
    };

    public static async Task ResetAsync(ICacheCleaner cacheCleaner)
    {
        if (cacheCleaner == null)
        {
            throw new ArgumentNullException(nameof(cacheCleaner));
        }

        foreach (var prefix in cachePrefixes)
        {
            // A prefix that resolves to null or empty is skipped and never passed to the cleaner.
            if (!string.IsNullOrEmpty(prefix))
            {
                // Each reset is awaited in turn, so if one throws, the remaining prefixes are not
                // cleared.
                await cacheCleaner.ResetAllStartingWithAsync(prefix);
            }
        }
    }
}
