/*
 * Caches players one rank at a time, keyed by rank, Elo type and region. A request that mixes
 * known and new ranks therefore asks the wrapped handler only for the missing ones. Cached entries
 * keep only the player id, name, avatar and Elo value, and are rebuilt into rating objects with an
 * empty tournament. Fresh results are slimmed, stored with an expiry, and merged with the cached
 * ones into a single result.
 */
using Blazored.LocalStorage;
using CalnoLix.Models.Cache;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services.Decorators;

public class RankCachingBrowserHandler
    : CachingBrowserHandler<SelectPlayersByRankQuery, PlayersByRankQueryResult>
{
    /// <summary>
    /// Holds the same instance that the base class keeps in Decorated.
    /// </summary>
    private readonly IBrowserQueryHandler<SelectPlayersByRankQuery, PlayersByRankQueryResult> decorated;
    private readonly ILocalStorageService localStorage;
    /// <summary>
    /// Mirrors the base class default of 15 minutes when null is passed.
    /// </summary>
    private readonly TimeSpan cacheLifetime;

    /// <summary>
    /// The base prefix for every per-rank key; rank, Elo type and region are appended to it.
    /// </summary>
    public static readonly string RanksCachePrefix =
        CacheKeyPrefixResolver.Resolve("elo_select_players_by_ranks");

    public RankCachingBrowserHandler(
        IBrowserQueryHandler<SelectPlayersByRankQuery, PlayersByRankQueryResult> decorated,
        ILocalStorageService localStorage,
        ICacheCleaner cacheCleaner,
        TimeSpan? cacheLifetime = null)
        : base(decorated, localStorage, cacheCleaner, RanksCachePrefix, cacheLifetime)
    {
        this.decorated = decorated;
        this.localStorage = localStorage;
        this.cacheLifetime = cacheLifetime ?? TimeSpan.FromMinutes(15);
    }

    /// <summary>
    /// Replaces the base lookup completely, so the base per-query key is never used for this query
    /// type.
    /// </summary>
    public override async Task<PlayersByRankQueryResult> Handle(SelectPlayersByRankQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        await CacheCleaner.CleanOutdatedCacheAsync();

        // 1) Пытаемся достать из кеша каждый rank по отдельности
        var uncachedRanks = new List<int>();
        // Maps each rank to its player; it is filled from the cache first and then from the
        // wrapped handler's response.
        var cachedPlayers = new Dictionary<int, EloRatingByTournamentDto>();

        foreach (var rank in query.RanksToSelect)
        {
            // Example: rank 5 with Elo type X and region Y gives the key prefix_5_X_Y; the write
            // below rebuilds the same format, so the two must stay in step.
            var singleRankCacheKey = $"{CachePrefix}_{rank}_{query.EloType}_{query.Region}";

            // 1.1) Если forceRefresh = false, пробуем прочитать из LocalStorage
            if (!forceRefresh)
            {
                CachedItem<RankCacheEntryDto>? cachedItem = null;
                try
                {
                    cachedItem = await localStorage.GetItemAsync<CachedItem<RankCacheEntryDto>>(singleRankCacheKey);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error reading rank cache item {singleRankCacheKey}: {ex.Message}");
                }

                // An entry with a null value, or with an expiry that is not after now, counts as
                // missing.
                if (cachedItem?.Value != null && cachedItem.Expiry > DateTime.UtcNow)
                {
                    var slim = cachedItem.Value;
                    // Реконструируем минимальный EloRatingByTournamentDto
                    cachedPlayers[rank] = new EloRatingByTournamentDto
                    {
                        PlayerInfo = new MafiaPlayerInfoDto
                        {
                            PlayerId = slim.PlayerId,
                            Name = slim.Name,
                            AvatarUrl = slim.AvatarUrl
                        },
                        // null → с подстановкой NullTournamentDto.Instance
                        Tournament = NullTournamentDto.Instance,
                        EloAfter = slim.EloAfter
                    };
                    continue; // не добавляем в uncachedRanks
                }
            }

            // 1.2) Если кеша нет (или forceRefresh), добавляем в список "ещё не закешированных" рангов
            uncachedRanks.Add(rank);
        }

        // 2) Если все ранги из кеша найдены, возвращаем всё сразу
        if (uncachedRanks.Count == 0)
        {
            // Also reached when the query lists no ranks, which gives an empty result without a
            // server call.
            return new PlayersByRankQueryResult
            {
                PlayersRank = cachedPlayers,
                EloType = query.EloType,
                Region = query.Region
            };
        }

        // 3) Вызываем декоратор для «оставшихся» рангов
        var queryForRemaining = new SelectPlayersByRankQuery(
            uncachedRanks.ToArray(),
            query.EloType,
            query.Region);

        // Only the missing ranks are requested, with the same Elo type, region and forceRefresh
        // flag.
        var response = await decorated.Handle(queryForRemaining, forceRefresh, token);

        // 4) Кешируем только новые ранги
        if (response?.PlayersRank != null)
        {
            // Ranks the response does not contain are neither stored nor returned, so the result
            // can hold fewer entries than were requested.
            foreach (var (rank, player) in response.PlayersRank)
            {
                var singleRankCacheKey = $"{CachePrefix}_{rank}_{query.EloType}_{query.Region}";
                try
                {
                    // Only a slim copy is stored; when player info is missing, the stored entry
                    // gets player id 0 and a null name and avatar.
                    await localStorage.SetItemAsync(singleRankCacheKey, new CachedItem<RankCacheEntryDto>
                    {
                        Value = new RankCacheEntryDto
                        {
                            PlayerId = player.PlayerInfo?.PlayerId ?? 0,
                            Name = player.PlayerInfo?.Name,
                            AvatarUrl = player.PlayerInfo?.AvatarUrl,
                            EloAfter = player.EloAfter
                        },
                        Expiry = DateTime.UtcNow.Add(cacheLifetime)
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error writing rank cache item {singleRankCacheKey}: {ex.Message}");
                }

                // Добавляем в объединённый словарь
                cachedPlayers[rank] = player;
            }
        }

        // 5) В итоге формируем полный ответ:только ранги, пришедшие из кеша + только что запрошенные
        return new PlayersByRankQueryResult
        {
            PlayersRank = cachedPlayers,
            EloType = query.EloType,
            Region = query.Region
        };
    }
}
