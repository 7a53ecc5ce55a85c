// Part of the backend stand-in: the game functions (game search, reviews, timecodes, playlists and
// videos, parsing requests, the nickname registry), answered from the store.
using System.Text.RegularExpressions;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GameRating;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.NicknameRegistry;
using CalnoLix.Models.QueryResults;

namespace CalnoLix.Api;

/// <summary>
/// The Game area of the stand-in: game search and count, game reviews, timecodes, playlists and
/// videos, tournament parsing requests and the nickname registry.
/// </summary>
public partial class Functions
{
    partial void AddGameFunctions()
    {
        table["select_games"] = request =>
        {
            var query = request.Body<SelectGamesQuery>();
            var games = SortGames(FilterGames(query, request.Email), query.SortingFields);
            if (query.Offset > 0)
            {
                games = games.Skip(query.Offset);
            }

            if (query.Count > 0)
            {
                games = games.Take(query.Count);
            }

            return new SelectGamesQueryResult { Games = games.Select(g => GameAnswer(g, query.WithParticipants)).ToList() };
        };
        table["games_select_count_by_filter"] = request => FilterGames(request.Body<SelectGamesQuery>(), request.Email).Count();

        AddGameReviewFunctions();
        AddVideoFunctions();
        AddParsingRequestFunctions();
        AddNicknameRegistryFunctions();
        AddPlayersGroupFunctions();
    }

    /// <summary>
    /// The stored games matching the query; Viewed keeps (or leaves out) the games the signed-in
    /// user (email) rated.
    /// </summary>
    private IEnumerable<MafiaGameDto> FilterGames(SelectGamesQuery q, string? email)
    {
        IEnumerable<MafiaGameDto> games = store.Games;
        if (q.TournamentId is { } tournamentId) games = games.Where(g => g.TournamentId == tournamentId);
        if (q.GameVideoId is { } videoId) games = games.Where(g => g.GameVideoId == videoId);
        if (q.Organizations is { Length: > 0 } orgs) games = games.Where(g => orgs.Contains(g.Organization));
        if (q.From is { } from) games = games.Where(g => g.Date >= from.Date);
        if (q.To is { } to) games = games.Where(g => g.Date < to.Date.AddDays(1));
        if (q.OnlineFilter is { } online) games = games.Where(g => (store.Tournament(g.TournamentId)?.Offline == false) == online);
        if (q.WithVideo == true) games = games.Where(g => !string.IsNullOrEmpty(g.Url));
        if (q.InterestingGame == true) games = games.Where(g => g.Players.Any(p => p.AddPoints >= 0.5) || GameReviewRating(g.Id) >= 7);
        if (q.RatingFilter is { } minRating && minRating > 0) games = games.Where(g => GameReviewRating(g.Id) >= minRating);
        if (q.RefereeFilter is { } refereeId) games = games.Where(g => g.Referee?.PlayerId == refereeId);
        if (q.Viewed is { } viewed) games = games.Where(g => store.GameReviews.Any(r => r.GameId == g.Id && r.ReviewAuthor == email) == viewed);
        foreach (var filter in q.PlayersFilter ?? [])
        {
            games = games.Where(g => g.Players.Any(p => SeatMatches(g, p, filter)));
        }

        return games;
    }

    private static bool SeatMatches(MafiaGameDto game, MafiaPlayerInGameDto seat, PlayerFilterDto f)
    {
        if (f.PlayerInfo.PlayerId != 0 && seat.Player.PlayerId != f.PlayerInfo.PlayerId) return false;
        if (f.Roles.Length > 0 && !f.Roles.Contains(seat.Role)) return false;
        if (f.Slots.Length > 0 && !f.Slots.Contains(seat.Slot)) return false;
        if (f.WinFilter is { } win && (seat.Win == true) != win) return false;
        if (f.FirstBloodFilter is { } firstBlood && (seat.LX != null) != firstBlood) return false;
        if (f.LXFilter is { Length: > 0 } lx)
        {
            var blackSlots = game.Players.Where(p => p.Role is MafiaRolesEnum.Mafia or MafiaRolesEnum.Don).Select(p => p.Slot).ToHashSet();
            var guessed = (seat.LX ?? string.Empty).Select(c => c == '0' ? 10 : c - '0').Count(blackSlots.Contains);
            if (seat.LX == null || !lx.Contains((byte)guessed)) return false;
        }

        var add = (decimal)seat.TotalAddPoints;
        return f.AddPointsFilterIsGreater switch
        {
            AddPointsFilterEnum.IsGreater => add >= f.AddPointsFilter,
            AddPointsFilterEnum.IsLess => add < f.AddPointsFilter,
            AddPointsFilterEnum.IsHigh => seat.AddPoints >= 0.5,
            _ => true
        };
    }

    private IEnumerable<MafiaGameDto> SortGames(IEnumerable<MafiaGameDto> games, SelectGamesQuery.SortingFieldsEnum[]? fields)
    {
        if (fields is not { Length: > 0 })
        {
            return games.OrderByDescending(g => g.Date).ThenBy(g => g.TableNumber).ThenBy(g => g.GameNumber).ThenBy(g => g.Id);
        }

        var sorted = games.OrderBy(_ => 0);
        foreach (var field in fields)
        {
            sorted = field switch
            {
                // Final-table games first, then by table.
                SelectGamesQuery.SortingFieldsEnum.Tableers => sorted.ThenBy(g => g.TableNumber == 0 ? 0 : 1).ThenBy(g => g.TableNumber),
                // Games with the most extra points first.
                SelectGamesQuery.SortingFieldsEnum.Frags => sorted.ThenByDescending(g => g.Players.Sum(p => p.AddPoints ?? 0)),
                SelectGamesQuery.SortingFieldsEnum.AvgElo => sorted.ThenByDescending(g => GameAverageElo(g) ?? 0),
                SelectGamesQuery.SortingFieldsEnum.RoundNumberDesc => sorted.ThenByDescending(g => g.Date),
                SelectGamesQuery.SortingFieldsEnum.GameNumberAsc => sorted.ThenBy(g => g.GameNumber),
                _ => sorted
            };
        }

        return sorted.ThenBy(g => g.Id);
    }

    /// <summary>
    /// A copy of the stored game for an answer: every seat in Players, and in GameParticipants when
    /// asked for, with the participants' Elo rows in the game's tournament.
    /// </summary>
    private MafiaGameDto GameAnswer(MafiaGameDto g, bool withParticipants)
    {
        var seats = g.Players.OrderBy(p => p.Slot).ToList();
        var ids = seats.Select(p => p.Player.PlayerId).ToHashSet();
        return new MafiaGameDto
        {
            Id = g.Id,
            GameVideoId = g.GameVideoId,
            TournamentId = g.TournamentId,
            TournamentName = g.TournamentName,
            TournamentUrl = g.TournamentUrl,
            Organization = g.Organization,
            Date = g.Date,
            GameNumber = g.GameNumber,
            TableNumber = g.TableNumber,
            GameResult = g.GameResult,
            Referee = g.Referee,
            Url = g.Url,
            GameStartSeconds = g.GameStartSeconds,
            GameEndSeconds = g.GameEndSeconds,
            Players = seats,
            GameParticipants = withParticipants ? seats : new(),
            EloRatings = withParticipants
                ? store.EloRows.Where(r => r.Tournament.Id == g.TournamentId && r.EloType == MafiaEloType.Default && ids.Contains(r.PlayerInfo.PlayerId)).ToList()
                : new(),
            AverageEloRating = GameAverageElo(g),
        };
    }

    private decimal? GameAverageElo(MafiaGameDto g)
    {
        var ids = g.Players.Select(p => p.Player.PlayerId).ToHashSet();
        var rows = store.EloRows.Where(r => r.Tournament.Id == g.TournamentId && r.EloType == MafiaEloType.Default && ids.Contains(r.PlayerInfo.PlayerId)).ToList();
        return rows.Count == 0 ? null : Math.Round(rows.Average(r => r.EloBefore), 2);
    }

    private double GameReviewRating(int gameId)
    {
        var reviews = store.GameReviews.Where(r => r.GameId == gameId).ToList();
        return reviews.Count == 0 ? 0 : reviews.Average(r => r.Rating);
    }

    private MafiaGameAggregatedRatingDto AggregatedReview(GetGameReviewFilter filter)
    {
        var reviews = store.GameReviews.Where(r => r.GameId == filter.GameId).ToList();
        var mine = reviews.FirstOrDefault(r => !string.IsNullOrEmpty(filter.CurrentUserEmail) && r.ReviewAuthor == filter.CurrentUserEmail);
        return new MafiaGameAggregatedRatingDto
        {
            GameId = filter.GameId,
            Rating = reviews.Count == 0 ? 0 : Math.Round(reviews.Average(r => r.Rating), 1),
            VotesCount = reviews.Count,
            CurrentUserRating = mine?.Rating,
            CurrentUserStrongGameRed = mine?.StrongGameRed,
            CurrentUserStrongGameBlack = mine?.StrongGameBlack,
            CurrentUserBlackZamut = mine?.BlackZamut,
            CurrentUserFunny = mine?.Funny,
            CurrentUserAbsurd = mine?.Absurd,
            CurrentUserLegendary = mine?.Legendary,
            CurrentUserComment = mine?.Comment,
        };
    }

    private void AddGameReviewFunctions()
    {
        table["get_game_review"] = request => AggregatedReview(request.Body<GetGameReviewFilter>());
        table["add_game_review"] = request =>
        {
            var review = request.Body<MafiaGameReviewDto>();
            if (string.IsNullOrEmpty(review.ReviewAuthor) || review.Rating is < 1 or > 10 || store.Games.All(g => g.Id != review.GameId))
            {
                return Results.BadRequest("Оценка не принята");
            }

            store.GameReviews.RemoveAll(r => r.GameId == review.GameId && r.ReviewAuthor == review.ReviewAuthor);
            store.GameReviews.Add(review);
            return AggregatedReview(new GetGameReviewFilter { GameId = review.GameId, CurrentUserEmail = review.ReviewAuthor });
        };
        table["game_video_timecodes_add_or_update"] = request =>
        {
            var change = request.Body<MafiaGameNewTimecodesRequestDto>();
            var game = store.Games.FirstOrDefault(g => g.GameVideoId == change.GameVideoId);
            if (game == null || string.IsNullOrEmpty(change.Author))
            {
                return Results.BadRequest();
            }

            store.TimecodeRequests.Add(change);
            game.GameStartSeconds = change.NewTimecodeStart ?? game.GameStartSeconds;
            game.GameEndSeconds = change.NewTimecodeEnd ?? game.GameEndSeconds;
            return store.TimecodeRequests.Count;
        };
    }

    private static string VideoYoutubeId(string? url)
    {
        var match = Regex.Match(url ?? string.Empty, @"(?:v=|youtu\.be/|embed/)([\w-]{6,})");
        return match.Success ? match.Groups[1].Value : url ?? string.Empty;
    }

    private IEnumerable<MafiaGameDto> GamesOfVideo(MafiaVideoDto video) =>
        store.Games.Where(g => !string.IsNullOrEmpty(g.Url) && VideoYoutubeId(g.Url) == VideoYoutubeId(video.Url));

    private void AddVideoFunctions()
    {
        IEnumerable<MafiaPlaylistDto> Playlists(SelectPlaylistsFilterDto f) => store.Playlists
            .Where(p => string.IsNullOrWhiteSpace(f.PlaylistNameFilter) || p.Name.Contains(f.PlaylistNameFilter, StringComparison.OrdinalIgnoreCase))
            .Where(p => f.NonApprovedOnlyFilter != true || p.Approved != true);

        table["playlists_select_all"] = request =>
        {
            var f = request.Body<SelectPlaylistsFilterDto>();
            var list = Playlists(f).OrderByDescending(p => p.CreateDate).ThenByDescending(p => p.Id).Skip(Math.Max(f.Offset, 0));
            return (f.Count > 0 ? list.Take(f.Count) : list).ToList();
        };
        table["playlists_select_all_count"] = request => Playlists(request.Body<SelectPlaylistsFilterDto>()).Count();
        table["playlist_add_or_update"] = request =>
        {
            var playlist = request.Body<MafiaPlaylistDto>();
            var stored = store.Playlists.FirstOrDefault(p => p.Id == playlist.Id && p.Id != 0);
            if (stored == null)
            {
                playlist.Id = Store.NextId(store.Playlists.Select(p => p.Id));
                playlist.CreateDate = playlist.CreateDate == default ? DateTime.Now : playlist.CreateDate;
                store.Playlists.Add(playlist);
                return playlist.Id;
            }

            store.Playlists[store.Playlists.IndexOf(stored)] = playlist;
            return playlist.Id;
        };
        table["playlist_delete_by_id"] = request =>
        {
            var id = request.Body<int>();
            store.Videos.RemoveAll(v => v.PlaylistId == id);
            return store.Playlists.RemoveAll(p => p.Id == id);
        };
        table["playlists_recalculate_games_count"] = request =>
        {
            var playlist = store.Playlists.FirstOrDefault(p => p.Id == request.Body<int>());
            if (playlist == null) return Results.NotFound();
            playlist.GamesParsed = store.Videos.Where(v => v.PlaylistId == playlist.Id).Sum(v => GamesOfVideo(v).Count());
            return playlist.GamesParsed;
        };
        table["select_all_videos_by_playlist_id"] = request =>
        {
            var id = request.Body<int>();
            return store.Videos.Where(v => v.PlaylistId == id).OrderBy(v => v.Id).ToList();
        };
        table["video_add_or_update"] = request =>
        {
            var video = request.Body<MafiaVideoDto>();
            var stored = store.Videos.FirstOrDefault(v => v.Id == video.Id && v.Id != 0);
            if (stored == null)
            {
                video.Id = Store.NextId(store.Videos.Select(v => v.Id));
                store.Videos.Add(video);
            }
            else
            {
                store.Videos[store.Videos.IndexOf(stored)] = video;
            }

            return video.Id;
        };
        table["video_delete_by_id"] = request =>
        {
            var id = request.Body<int>();
            return store.Videos.RemoveAll(v => v.Id == id);
        };
        // The games found in one video (same YouTube id), for the playlists page.
        table["select_games_by_video_id"] = request =>
        {
            var video = store.Videos.FirstOrDefault(v => v.Id == request.Body<int>());
            return video == null
                ? new List<MafiaGameDto>()
                : GamesOfVideo(video).OrderBy(g => g.TableNumber).ThenBy(g => g.GameNumber).Select(g => GameAnswer(g, false)).ToList();
        };
    }

    private void AddParsingRequestFunctions()
    {
        table["parsing_requests_select_all"] = _ => store.ParsingRequests.OrderByDescending(r => r.Id).ToList();
        table["parsing_requests_add_or_update"] = request =>
        {
            var parsing = request.Body<MafiaTournamentParsingRequestDto>();
            if (string.IsNullOrWhiteSpace(parsing.TournamentUrl) && string.IsNullOrWhiteSpace(parsing.PlaylistOrVideoUrl))
            {
                return Results.BadRequest("Пустая заявка");
            }

            var stored = store.ParsingRequests.FirstOrDefault(r => r.Id == parsing.Id && r.Id != 0);
            if (stored == null)
            {
                parsing.Id = Store.NextId(store.ParsingRequests.Select(r => r.Id));
                parsing.Status ??= "New";
                parsing.Author ??= request.Email;
                store.ParsingRequests.Add(parsing);
            }
            else
            {
                store.ParsingRequests[store.ParsingRequests.IndexOf(stored)] = parsing;
            }

            return parsing.Id;
        };
        table["parsing_requests_delete_by_id"] = request =>
        {
            var id = request.Body<int>();
            return store.ParsingRequests.RemoveAll(r => r.Id == id);
        };
    }

    private void AddNicknameRegistryFunctions()
    {
        table["select_nickname_registry_issues"] = request =>
        {
            var q = request.Body<SelectNicknameRegistryIssuesQuery>();
            return new NicknameRegistryIssuesQueryResult
            {
                Issues = store.NicknameIssues
                    .Where(i => q.PlayerId == null || i.PlayerId == q.PlayerId)
                    .Where(i => q.IssueType == null || i.IssueType == q.IssueType)
                    .OrderBy(i => i.Id).ToList()
            };
        };
        table["create_nickname_registry_issue"] = request =>
        {
            var c = request.Body<CreateNicknameRegistryIssueCommand>();
            var issue = new NicknameRegistryIssueDto
            {
                Id = Store.NextId(store.NicknameIssues.Select(i => i.Id)),
                IssueType = c.IssueType,
                PlayerId = c.PlayerId,
                PlayerInfoId = c.PlayerInfoId,
                AccountUrl = c.AccountUrl,
                AvatarUrl = c.AvatarUrl,
                Author = c.Author ?? request.Email,
            };
            store.NicknameIssues.Add(issue);
            return issue.Id;
        };
        table["delete_nickname_registry_issue"] = request =>
        {
            var id = request.Body<DeleteNicknameRegistryIssueCommand>().Id;
            return store.NicknameIssues.RemoveAll(i => i.Id == id);
        };
        table["resolve_nickname_registry_issue"] = request =>
        {
            var id = request.Body<ResolveNicknameRegistryIssueCommand>().Id;
            return store.NicknameIssues.RemoveAll(i => i.Id == id);
        };

        // Merging, renaming and deleting players (admin page /nicknameRegister).
        table["player_info_add_or_update"] = request =>
        {
            var info = request.Body<MafiaPlayerInfoDto>();
            var stored = store.PlayerInfos.FirstOrDefault(i => i.Id == info.Id && i.Id != 0);
            if (stored == null)
            {
                info.Id = Store.NextId(store.PlayerInfos.Select(i => i.Id));
                store.PlayerInfos.Add(info);
                return info.Id;
            }

            // A moved account stops being its old player's main one; a player left without a main
            // account gets its first remaining one.
            var oldPlayerId = stored.PlayerId;
            if (oldPlayerId != info.PlayerId)
            {
                info.IsMain = store.PlayerInfos.All(i => i.PlayerId != info.PlayerId || i.IsMain != true);
            }

            store.PlayerInfos[store.PlayerInfos.IndexOf(stored)] = info;
            // Seats and referees hold the account itself, so its games follow it to the new player.
            foreach (var game in store.Games)
            {
                game.Players.Where(p => p.Player == stored).ToList().ForEach(p => p.Player = info);
                if (game.Referee == stored) game.Referee = info;
            }

            var left = store.PlayerInfos.Where(i => i.PlayerId == oldPlayerId).ToList();
            if (left.Count > 0 && left.All(i => i.IsMain != true))
            {
                left[0].IsMain = true;
            }

            return info.Id;
        };
        table["player_add_or_update"] = request =>
        {
            var player = request.Body<PlayerNameCommand>();
            if (string.IsNullOrWhiteSpace(player.PlayerName))
            {
                return Results.BadRequest("Пустое имя игрока");
            }

            if (player.PlayerId == 0)
            {
                player.PlayerId = Store.NextId(store.PlayerInfos.Select(i => i.PlayerId).Concat(store.PlayerNames.Keys));
            }

            store.PlayerNames[player.PlayerId] = player.PlayerName;
            // The player's name is its main account's name in this store, so searches show the rename.
            if (store.PlayerInfos.FirstOrDefault(i => i.PlayerId == player.PlayerId && i.IsMain == true) is { } main) main.Name = player.PlayerName;
            return player.PlayerId;
        };
        table["player_delete_by_id"] = request =>
        {
            var playerId = request.Body<int>();
            // A player who still has accounts or games is kept; move the accounts away first.
            if (store.PlayerInfos.Any(i => i.PlayerId == playerId) || store.Games.Any(g => g.Players.Any(p => p.Player.PlayerId == playerId)))
            {
                return Results.BadRequest("У игрока остались аккаунты или игры");
            }

            return store.PlayerNames.Remove(playerId) ? 1 : 0;
        };
        table["tournament_get_last_by_player_info_id"] = request =>
        {
            var info = store.PlayerInfos.FirstOrDefault(i => i.Id == request.Body<int>());
            var last = info == null
                ? null
                : store.Games.Where(g => g.Players.Any(p => p.Player.Id == info.Id))
                    .OrderByDescending(g => g.Date).Select(g => store.Tournament(g.TournamentId)).FirstOrDefault();
            return last ?? (object)Results.NotFound();
        };
    }

    /// <summary>
    /// The private rating of a group (/playersGroup): each member's statistics in the chosen role
    /// over the games shared with at least one other member, and the group's best pairs. Uses the
    /// Player area's role statistics (PsRoleStats) and the Tournament area's pairs (TrBestPairs).
    /// </summary>
    private void AddPlayersGroupFunctions()
    {
        table["players_get_group_statistics_by_role_filter"] = request =>
        {
            var q = request.Body<SelectPlayersGroupSpecificRoleStatisticsQuery>();
            var group = q.Players.Distinct().ToHashSet();
            var filter = new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, null);
            return new SelectPlayersGroupSpecificRoleStatisticsQueryResult
            {
                Created = DateTime.Now,
                PlayersStatistics = group.Select(id =>
                {
                    var common = PsPlayerGames(id, filter)
                        .Where(x => x.Game.Players.Count(p => group.Contains(p.Player.PlayerId)) > 1);
                    var stats = PsRoleStats(id, common, q.RoleFilter);
                    stats.Player = store.MainInfo(id);
                    stats.Role = q.RoleFilter;
                    stats.Elo ??= PsEloOf(id, MafiaEloType.Default);
                    return stats;
                }).OrderByDescending(x => x.WinRate).ThenByDescending(x => x.GamesCount).ToList()
            };
        };
        table["tournaments_get_best_pairs_promo_for_private_rating"] = request =>
        {
            var q = request.Body<SelectPlayersGroupSpecificRoleStatisticsQuery>();
            return TrBestPairs(q.Players.ToHashSet(), new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, null));
        };
    }

    private sealed class PlayerNameCommand
    {
        public int PlayerId { get; set; }

        public string? PlayerName { get; set; }
    }
}
