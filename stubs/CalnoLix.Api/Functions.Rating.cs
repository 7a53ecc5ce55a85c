// Part of the backend stand-in: the rating functions (Elo tops and ranks, player search and
// infos, customizations, the memorial), answered from the store.
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.CustomTopRatings;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using static CalnoLix.Models.QueryResults.PendingQueryResult;

namespace CalnoLix.Api;

/// <summary>
/// Rating functions of the stand-in: Elo tops, ranks and tournament tables, player search and
/// infos, the users' customizations and main accounts, the memorial and the custom TOP ratings,
/// which are counted from the seeded games.
/// </summary>
public partial class Functions
{
    partial void AddRatingFunctions()
    {
        AddRatingPlayerInfoFunctions();
        AddRatingEloFunctions();
        AddCustomTopRatingFunctions();

        table["memorial_data"] = request =>
        {
            var q = request.Body<MemorialDataQuery>();
            var today = DateTime.Today;
            return store.MemorialEntries
                .Where(m => m.LastGameDate < today.AddYears(-2))
                .OrderByDescending(m => m.MaxElo)
                .Take(q.Count > 0 ? q.Count : int.MaxValue)
                .Select(m => new MemorialDataQueryResult
                {
                    PlayerId = m.PlayerId,
                    Name = m.Name,
                    AvatarUrl = m.AvatarUrl,
                    MaxElo = m.MaxElo,
                    TotalGames = m.TotalGames,
                    FirstGameDate = m.FirstGameDate,
                    MonthsCareerLength = (m.LastGameDate.Year - m.FirstGameDate.Year) * 12 + m.LastGameDate.Month - m.FirstGameDate.Month,
                    DaysSinceLastGame = (int)(today - m.LastGameDate.Date).TotalDays,
                    MostPopularCity = m.MostPopularCity
                })
                .ToList();
        };
    }

    private void AddRatingPlayerInfoFunctions()
    {
        table["search_players_by_name"] = request =>
        {
            var q = request.Body<SearchPlayersByNameQuery>();
            var name = (q.Name ?? string.Empty).Trim();
            var found = store.PlayerInfos
                .Where(i => name.Length > 0 && i.Name.Contains(name, StringComparison.OrdinalIgnoreCase));
            if (q.OnlyMainAccounts)
            {
                found = found.Select(i => i.PlayerId).Distinct().Select(store.MainInfo);
            }

            return found
                .OrderBy(i => !i.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                .ThenBy(i => i.Name, StringComparer.Ordinal)
                .Take(q.Count > 0 ? q.Count : int.MaxValue)
                .ToList();
        };

        table["get_player_info_by_id"] = request =>
        {
            var q = request.Body<GetPlayerInfoByIdQuery>();
            var info = q.PlayerId is { } id ? store.MainInfo(id) : MafiaPlayerInfoDto.NullPlayerDto;
            return info.PlayerId == 0 && q.PlayerId != 0 ? Results.NotFound() : info;
        };

        // The client posts the bare player id.
        table["player_get_by_id"] = request =>
        {
            var id = request.Body<int>();
            var info = store.MainInfo(id);
            return info.PlayerId == id ? info : Results.NotFound();
        };

        table["players_select_infos_by_player_id"] = request =>
        {
            var q = request.Body<SelectPlayerInfosByPlayerIdQuery>();
            return store.PlayerInfos.Where(i => i.PlayerId == q.PlayerId).OrderByDescending(i => i.IsMain == true).ToList();
        };

        table["select_player_infos_by_ids"] = request =>
        {
            var q = request.Body<SelectPlayerInfosByIdsQuery>();
            var infos = new List<MafiaPlayerInfoDto>();
            foreach (var id in q.PlayerIds.Distinct())
            {
                var accounts = store.PlayerInfos.Where(i => i.PlayerId == id).ToList();
                var info = accounts.FirstOrDefault(i => q.PreferOrganizationInfo is { } org && i.Organization == org)
                           ?? store.MainInfo(id);
                if (info.PlayerId == id)
                {
                    infos.Add(info);
                }
            }

            foreach (var idInOrg in q.PlayerIdsInOrg ?? [])
            {
                var info = store.PlayerInfos.FirstOrDefault(i => i.IdInOrg == idInOrg
                    && (q.PreferOrganizationInfo is null || i.Organization == q.PreferOrganizationInfo));
                if (info is not null && infos.All(i => i.Id != info.Id))
                {
                    infos.Add(info);
                }
            }

            return new SelectPlayerInfosByIdsQueryResult { PlayerInfos = infos };
        };

        // Those of the given players, or the one of the user with CurrentUserEmail.
        table["get_player_customization"] = request =>
        {
            var q = request.Body<GetPlayerCustomizationQuery>();
            return store.PlayerCustomizations
                .Where(c => q.PlayerIds?.Contains(c.PlayerId) == true
                            || string.Equals(c.CurrentUserEmail, q.CurrentUserEmail, StringComparison.OrdinalIgnoreCase))
                .Select(c => new GetPlayerCustomizationQueryResult
                {
                    PlayerId = c.PlayerId,
                    AvatarBorderVariant = c.PremiumAvatarBorderVariant,
                    PremiumBackgroundVariant = c.PremiumBackgroundVariant,
                    RatingBarVariant = c.PremiumRatingLineVariant,
                    Telegram = c.Telegram,
                    Twitch = c.Twitch,
                    Instagram = c.Instagram,
                    YouTube = c.YouTube
                })
                .ToList();
        };

        // One customization per user: the command as sent replaces the user's earlier one.
        table["set_player_for_current_user"] = request =>
        {
            var c = request.Body<SetPlayerForCurrentUserCommand>();
            store.PlayerCustomizations.RemoveAll(e => string.Equals(e.CurrentUserEmail, c.CurrentUserEmail, StringComparison.OrdinalIgnoreCase));
            store.PlayerCustomizations.Add(c);
            return c.PlayerId;
        };

        // The chosen account becomes the player's main one, the player's other accounts not; 0 when
        // there is no such account.
        table["set_main_player_info"] = request =>
        {
            var c = request.Body<SetMainPlayerInfoCommand>();
            var account = store.PlayerInfos.FirstOrDefault(i => i.Id == c.PlayerInfoId);
            if (account is null) return 0;
            foreach (var info in store.PlayerInfos.Where(i => i.PlayerId == account.PlayerId))
            {
                info.IsMain = info.Id == account.Id;
            }

            return account.Id;
        };
    }

    private void AddRatingEloFunctions()
    {
        table["get_elo_top"] = request =>
        {
            var q = request.Body<GetEloTopQuery>();
            return store.EloTop(q.EloType, q.Region)
                .Where(r => q.Organization is null || r.Tournament.Org == q.Organization)
                .Skip(Math.Max(q.Skip, 0))
                .Take(q.PerChunk > 0 ? q.PerChunk : int.MaxValue)
                .ToList();
        };

        table["get_elo_top_count"] = request =>
        {
            var q = request.Body<GetEloTopCountQuery>();
            return store.EloTop(q.EloType, q.Region).Count;
        };

        table["elo_get_player_rank"] = request =>
        {
            var q = request.Body<SelectElosFilterDto>();
            return EloRankOf(q.PlayerIds.FirstOrDefault(), q.EloType, q.Region);
        };

        table["get_player_rank_in_elo"] = request =>
        {
            var q = request.Body<GetPlayerRankInEloQuery>();
            return EloRankOf(q.PlayerId, q.EloType, q.Region);
        };

        table["elo_select_players_by_ranks"] = request =>
        {
            var q = request.Body<SelectPlayersByRankQuery>();
            var top = store.EloTop(q.EloType, q.Region);
            return new PlayersByRankQueryResult
            {
                EloType = q.EloType,
                Region = q.Region,
                PlayersRank = q.RanksToSelect.Distinct()
                    .Where(rank => rank >= 1 && rank <= top.Count)
                    .ToDictionary(rank => rank, rank => top[rank - 1])
            };
        };

        // An empty id list means every participant, and a Count of 0 means no limit: the
        // tournament page asks this way for the whole table.
        table["elo_select_by_tournament"] = request =>
        {
            var q = request.Body<SelectElosFilterDto>();
            return EloTournamentRows(q.TournamentId ?? 0, q.EloType, q.Region, q.PlayerIds)
                .Skip(Math.Max(q.Skip, 0))
                .Take(q.Count > 0 ? q.Count : int.MaxValue)
                .ToList();
        };

        table["select_tournament_participants_elo"] = request =>
        {
            var q = request.Body<SelectTournamentParticipantsEloQuery>();
            var rows = EloTournamentRows(q.TournamentId, q.EloType, q.Region, q.PlayerIds);
            if (q.RoleIds is { Length: > 0 } roles)
            {
                var playersOnRoles = store.Games
                    .Where(g => g.TournamentId == q.TournamentId)
                    .SelectMany(g => g.Players)
                    .Where(p => roles.Contains((int)p.Role))
                    .Select(p => p.Player.PlayerId)
                    .ToHashSet();
                rows = rows.Where(r => playersOnRoles.Contains(r.PlayerInfo.PlayerId)).ToList();
            }

            return new SelectTournamentParticipantsEloQueryResult { EloRatings = rows };
        };

        table["get_player_elo_history"] = request =>
        {
            var q = request.Body<GetPlayerEloHistoryQuery>();
            return store.EloRowsIn(q.EloType, q.Region)
                .Where(r => r.PlayerInfo.PlayerId == q.PlayerId)
                .Select(r => Store.AsRatingRow(r, q.Region))
                .Reverse()
                .Skip(Math.Max(q.Skip, 0))
                .Take(q.Count > 0 ? q.Count : int.MaxValue)
                .ToList();
        };

        table["get_player_elo_region"] = request =>
        {
            var q = request.Body<GetPlayerEloRegionQuery>();
            var result = new GetPlayerEloRegionQueryResult();
            foreach (var id in q.PlayerIds.Distinct())
            {
                var region = store.EloTable(MafiaEloType.Default).LastOrDefault(r => r.PlayerInfo.PlayerId == id)?.Region;
                if (region is { } known)
                {
                    result.PlayerEloRegions[id] = known;
                }
            }

            return result;
        };

        table["get_player_main_elo_ratings"] = request =>
        {
            var q = request.Body<GetPlayerMainEloRatingsQuery>();
            CurrentAndMaxEloDto Of(MafiaEloType type)
            {
                var rows = store.EloTable(type).Where(r => r.PlayerInfo.PlayerId == q.PlayerId).ToList();
                return new CurrentAndMaxEloDto
                {
                    CurrentElo = rows.Count > 0 ? Store.AsRatingRow(rows[^1], null) : null,
                    MaxElo = rows.Count > 0 ? Store.AsRatingRow(rows.MaxBy(r => r.EloAfter)!, null) : null
                };
            }

            return new GetPlayerMainEloRatingsQueryResult
            {
                GlobalCurrentAndMaxElo = Of(MafiaEloType.AllTimeV2),
                CurrentSeasonCurrentAndMaxElo = Of(MafiaEloType.Year2026V2),
                LastYearCurrentAndMaxElo = Of(MafiaEloType.OneYearV2)
            };
        };

        table["select_elo_buckets"] = request =>
        {
            var q = request.Body<SelectEloBucketsQuery>();
            var gamesByPlayer = store.Games.SelectMany(g => g.Players)
                .GroupBy(p => p.Player.PlayerId)
                .ToDictionary(g => g.Key, g => g.Count());
            var rated = store.EloTop(q.EloType, q.Region)
                .Where(r => gamesByPlayer.GetValueOrDefault(r.PlayerInfo.PlayerId) >= q.MinGamesCount)
                .ToList();
            var result = new SelectEloBucketsQueryResult();
            if (rated.Count == 0)
            {
                return result;
            }

            var low = Math.Floor(rated.Min(r => r.EloAfter));
            var high = Math.Floor(rated.Max(r => r.EloAfter));
            var size = Math.Max(1m, Math.Ceiling((high - low + 1) / Math.Max(q.BucketCount, 1)));
            for (var start = low; start <= high; start += size)
            {
                var inBucket = rated.Where(r => r.EloAfter >= start && r.EloAfter < start + size).ToList();
                result.EloBuckets.Add(new EloBucketDto
                {
                    BucketStart = start,
                    BucketSize = size,
                    NumberOfPlayersInBucket = inBucket.Count,
                    TopPlayersInTheBucket = inBucket.Take(3).Select(r => r.PlayerInfo).ToList()
                });
            }

            return result;
        };
    }

    /// <summary>1-based place of the player in the top; 0 when the player is not in it.</summary>
    private int EloRankOf(int playerId, MafiaEloType eloType, Regions? region) =>
        store.EloTop(eloType, region).FindIndex(r => r.PlayerInfo.PlayerId == playerId) + 1;

    private List<EloRatingByTournamentDto> EloTournamentRows(int tournamentId, MafiaEloType eloType, Regions? region, int[]? playerIds) =>
        store.EloRowsIn(eloType, region)
            .Where(r => r.Tournament.Id == tournamentId)
            .Where(r => playerIds is not { Length: > 0 } || playerIds.Contains(r.PlayerInfo.PlayerId))
            .OrderBy(r => r.Place)
            .Select(r => Store.AsRatingRow(r, region))
            .ToList();
}
