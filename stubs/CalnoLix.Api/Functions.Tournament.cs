// Part of the backend stand-in: the tournament page functions (summary, results, closed table,
// preview, assistant, promos, excused places, organisation statistics), answered from the store.
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Base;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerAssistent;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;

namespace CalnoLix.Api;

/// <summary>
/// Stand-in tournament pages (area Tournament): the tournament summary, its results, closed table,
/// achievements, participants, seating and preview; tournament promos; excused places; organisation
/// statistics. Places are ranked by each player's points summed over the tournament's seeded games
/// (base + extra + best move + penalty); every other figure is counted from the same games, the Elo
/// rows and the tournaments.
/// </summary>
public partial class Functions
{
    partial void AddTournamentFunctions()
    {
        table["get_tournament_summary"] = request =>
        {
            var tournament = store.Tournament(request.Body<GetTournamentSummaryQuery>().TournamentId);
            return new GetTournamentSummaryQueryResult { Summary = tournament is null ? null! : TrSummary(tournament) };
        };
        table["select_tournament_achievements"] = request =>
            new SelectTournamentAchievementsQueryResult { Achievements = TrAchievements(request.Body<SelectTournamentAchievementsQuery>().TournamentId) };
        table["tournament_get_closed_table"] = request =>
        {
            var q = request.Body<TournamentGetClosedTableQuery>();
            var result = new TournamentGetClosedTableQueryResult();
            result.AddRange(TrClosedTable(q.TournamentId, q.UseEstimatedAddPoints));
            return result;
        };
        table["tournament_get_future_games"] = request =>
            new TournamentGetFutureGamesQueryResult
            {
                Games = TrSeating(request.Body<TournamentGetFutureGamesQuery>().TournamentId)
                    .Select(g => new FutureGameDto { Players = g.Players }).ToList()
            };
        table["tournament_get_participants"] = request =>
        {
            var result = new TournamentGetParticipantsQueryResult();
            result.AddRange(TrParticipantIds(request.Body<TournamentGetParticipantsQuery>().TournamentId).Select(store.MainInfo));
            return result;
        };
        table["tournament_participants_select_all_by_tournament_id"] = request =>
            TrParticipantIds(request.Body<int>()).Select(store.MainInfo).OrderBy(p => p.Name).ToList();
        table["get_tournament_preview_analytics"] = request =>
        {
            var q = request.Body<GetTournamentPreviewAnalyticsQuery>();
            var tournament = store.Tournament(q.TournamentId);
            var eloType = q.EloType.GetElo2Counterpart() ?? q.EloType;
            return new GetTournamentPreviewAnalyticsQueryResult
            {
                Participants = TrParticipantIds(q.TournamentId).Select(id => new ParticipantEloDto
                {
                    PlayerInfo = store.MainInfo(id),
                    CurrentElo = TrEloBefore(id, eloType, tournament?.Date ?? DateTime.MaxValue),
                }).ToList()
            };
        };

        TrAddTournamentPromoFunctions();
        TrAddPlayerAssistantFunctions();
        TrAddIgnorePlaceFunctions();
        table["get_org_statistics_by_filter"] = request => TrOrgStatistics(request.Body<GetMafiaOrgStatisticsFilter>());
    }

    private static double TrAvg(IEnumerable<double> values)
    {
        var list = values.ToList();
        return list.Count == 0 ? 0 : Math.Round(list.Average(), 3);
    }

    private static double TrRate(int part, int total) => total == 0 ? 0 : 100d * part / total;

    private static bool TrIsRed(MafiaRolesEnum role) => role is MafiaRolesEnum.Citizen or MafiaRolesEnum.Sheriff;

    /// <summary>Killed first: the player got best-move points.</summary>
    private static bool TrFirstBlood(MafiaPlayerInGameDto p) => p.LxPoints > 0 || !string.IsNullOrEmpty(p.LX);

    private bool TrGameMatches(MafiaGameDto game, PsGameFilter f) =>
        (f.Orgs is not { Length: > 0 } || f.Orgs.Contains(game.Organization))
        && (f.From is null || game.Date >= f.From.Value.Date)
        && (f.To is null || game.Date < f.To.Value.Date.AddDays(1))
        && (f.Online is null || (store.Tournament(game.TournamentId)?.Offline == false) == f.Online.Value);

    private IEnumerable<MafiaGameDto> TrTournamentGames(int tournamentId) =>
        store.Games.Where(g => g.TournamentId == tournamentId).OrderBy(g => g.Date).ThenBy(g => g.TableNumber).ThenBy(g => g.GameNumber);

    private static double TrPoints(MafiaPlayerInGameDto p) =>
        p.BasePoints.GetValueOrDefault() + p.AddPoints.GetValueOrDefault() + p.LxPoints + p.NegativePoints.GetValueOrDefault();

    /// <summary>Players of the tournament: those who played its games, else those registered or listed.</summary>
    private List<int> TrParticipantIds(int tournamentId)
    {
        var played = TrTournamentGames(tournamentId).SelectMany(g => g.Players).Select(p => p.Player.PlayerId).Distinct().ToList();
        if (played.Count > 0) return played;
        var registered = store.TournamentRegistrations.GetValueOrDefault(tournamentId) ?? new();
        var listed = store.Tournament(tournamentId)?.Participants.Select(p => p.PlayerId) ?? [];
        return registered.Select(store.PlayerOfAccount).Concat(listed).Distinct().ToList();
    }

    /// <summary>Standings by points: (player, points), best first; equal points share the better place.</summary>
    private List<(int PlayerId, double Points, int Place)> TrStandings(int tournamentId)
    {
        var totals = TrTournamentGames(tournamentId).SelectMany(g => g.Players)
            .GroupBy(p => p.Player.PlayerId)
            .Select(g => (PlayerId: g.Key, Points: Math.Round(g.Sum(TrPoints), 3)))
            .OrderByDescending(x => x.Points).ThenBy(x => x.PlayerId).ToList();
        return totals.Select(x => (x.PlayerId, x.Points, totals.FindIndex(o => o.Points == x.Points) + 1)).ToList();
    }

    private decimal? TrEloBefore(int playerId, MafiaEloType type, DateTime date) =>
        store.EloTable(type).Where(r => r.PlayerInfo.PlayerId == playerId && r.Tournament.Date < date)
            .Select(r => (decimal?)r.EloAfter).LastOrDefault();

    private static double TrMedian(List<double> values)
    {
        if (values.Count == 0) return 0;
        var sorted = values.OrderBy(v => v).ToList();
        return sorted.Count % 2 == 0 ? (sorted[sorted.Count / 2 - 1] + sorted[sorted.Count / 2]) / 2 : sorted[sorted.Count / 2];
    }

    private TournamentSummaryDto TrSummary(MafiaTournamentDto tournament)
    {
        var games = TrTournamentGames(tournament.Id).ToList();
        var seats = games.SelectMany(g => g.Players).ToList();
        var published = !store.UnpublishedPlacesTournamentIds.Contains(tournament.Id);
        var elo = store.EloRows.Where(r => r.Tournament.Id == tournament.Id && r.EloType == MafiaEloType.AllTimeV2).ToList();
        var eloBefore = elo.Select(r => (double)r.EloBefore).ToList();
        var finalPlayers = games.Where(g => g.TableNumber == 0).SelectMany(g => g.Players).Select(p => p.Player.PlayerId).ToHashSet();
        var finalElo = elo.Where(r => finalPlayers.Contains(r.PlayerInfo.PlayerId)).Select(r => (double)r.EloBefore).ToList();
        var wins = seats.Where(p => p.Win == true).ToList();
        var losses = seats.Where(p => p.Win != true).ToList();
        PlayerTournamentResultsDto Result(int playerId, double value, double value2 = 0) =>
            new() { Player = store.MainInfo(playerId), Value = value, Value2 = value2 };

        return new TournamentSummaryDto
        {
            Tournament = tournament,
            Places = published ? TrStandings(tournament.Id).Select(s => Result(s.PlayerId, s.Place, s.Points)).ToList() : new(),
            TotalGames = games.Count,
            TotalCitizenWins = games.Count(g => g.GameResult == MafiaGameResult.CitizenWin),
            TotalMafiaWins = games.Count(g => g.GameResult == MafiaGameResult.MafiaWin),
            AverageElo = eloBefore.Count == 0 ? 0 : Math.Round(eloBefore.Average(), 2),
            MedianElo = TrMedian(eloBefore),
            TotalElo = eloBefore.Sum(),
            AverageEloInFinal = finalElo.Count == 0 ? null : finalElo.Average(),
            MedianEloInFinal = finalElo.Count == 0 ? null : TrMedian(finalElo),
            TotalAddPoints = Math.Round(seats.Sum(p => p.AddPoints.GetValueOrDefault()), 2),
            TotalNegativePoints = Math.Round(seats.Sum(p => p.NegativePoints.GetValueOrDefault()), 2),
            AverageAddPointsWin = TrAvg(wins.Select(p => p.AddPoints.GetValueOrDefault())),
            AverageAddPointsLoss = TrAvg(losses.Select(p => p.AddPoints.GetValueOrDefault())),
            AverageNonZeroAddPointsWin = TrAvg(wins.Where(p => p.AddPoints > 0).Select(p => p.AddPoints!.Value)),
            AverageNonZeroAddPointsLoss = TrAvg(losses.Where(p => p.AddPoints > 0).Select(p => p.AddPoints!.Value)),
            PlayersAverageAddPointsLossBeforeFinal = games.Where(g => g.TableNumber != 0).SelectMany(g => g.Players)
                .Where(p => p.Win != true).GroupBy(p => p.Player.PlayerId)
                .Select(g => Result(g.Key, TrAvg(g.Select(p => p.AddPoints.GetValueOrDefault()))))
                .OrderByDescending(r => r.Value).Take(5).ToList(),
            PlayersFullLx = seats.Where(p => p.LxPoints >= 0.5 || p.LX?.Replace(" ", "").StartsWith("3") == true)
                .GroupBy(p => p.Player.PlayerId).Select(g => Result(g.Key, g.Count())).OrderByDescending(r => r.Value).ToList(),
            TopEloGain = elo.OrderByDescending(r => r.EloAfter - r.EloBefore).Take(5)
                .Select(r => Result(r.PlayerInfo.PlayerId, Math.Round((double)(r.EloAfter - r.EloBefore), 2))).ToList(),
            PlayersHighAddPoints = seats.Where(p => p.AddPoints >= 0.5).OrderByDescending(p => p.AddPoints)
                .Select(p => Result(p.Player.PlayerId, p.AddPoints!.Value)).ToList(),
        };
    }

    private List<TournamentAchievementDto> TrAchievements(int tournamentId)
    {
        var tournament = store.Tournament(tournamentId);
        if (tournament is null || store.UnpublishedPlacesTournamentIds.Contains(tournamentId)) return new();
        var standings = TrStandings(tournamentId);
        var seats = TrTournamentGames(tournamentId).SelectMany(g => g.Players).ToList();
        TournamentAchievementDto Of(int playerId, TournamentAchievementMetric metric, double value) => new()
        {
            Tournament = tournament,
            PlayerInfo = store.MainInfo(playerId),
            Metric = metric,
            MetricValue = value,
            TournamentPlace = store.EloRows.FirstOrDefault(r => r.Tournament.Id == tournamentId && r.PlayerInfo.PlayerId == playerId && r.EloType == MafiaEloType.AllTimeV2),
        };

        var list = standings.Where(s => s.Place <= 10).Select(s => Of(s.PlayerId, s.Place switch
        {
            1 => TournamentAchievementMetric.Winner,
            2 => TournamentAchievementMetric.Second,
            3 => TournamentAchievementMetric.Third,
            _ => TournamentAchievementMetric.Top10,
        }, s.Place)).ToList();
        if (standings.Count > 0) list.Add(Of(standings[0].PlayerId, TournamentAchievementMetric.MostTournamentPoints, standings[0].Points));

        void Best(Func<MafiaPlayerInGameDto, bool> pick, Func<MafiaPlayerInGameDto, double> value, TournamentAchievementMetric metric)
        {
            var best = seats.Where(pick).GroupBy(p => p.Player.PlayerId).Select(g => (Id: g.Key, Sum: Math.Round(g.Sum(value), 3)))
                .Where(x => x.Sum > 0).OrderByDescending(x => x.Sum).FirstOrDefault();
            if (best.Id != 0) list.Add(Of(best.Id, metric, best.Sum));
        }

        Best(p => p.Role == MafiaRolesEnum.Citizen, TrPoints, TournamentAchievementMetric.MostCivilianTournamentPoints);
        Best(p => p.Role == MafiaRolesEnum.Sheriff, TrPoints, TournamentAchievementMetric.MostSheriffTournamentPoints);
        Best(p => p.Role == MafiaRolesEnum.Mafia, TrPoints, TournamentAchievementMetric.MostMafiaTournamentPoints);
        Best(p => p.Role == MafiaRolesEnum.Don, TrPoints, TournamentAchievementMetric.MostDonTournamentPoints);
        Best(_ => true, p => p.LxPoints, TournamentAchievementMetric.LxAbsolute);
        return list;
    }

    private List<ClosedTableTournamentPlaceDto> TrClosedTable(int tournamentId, bool estimate)
    {
        var games = TrTournamentGames(tournamentId).ToList();
        // An estimated extra point for a seat whose sheet lacks one: the tournament's average for that role and result.
        double Estimate(MafiaPlayerInGameDto seat) =>
            seat.AddPoints ?? TrAvg(games.SelectMany(g => g.Players).Where(p => p.Role == seat.Role && p.Win == seat.Win && p.AddPoints is not null).Select(p => p.AddPoints!.Value));

        var rows = games.SelectMany(g => g.Players.Select(p => (Game: g, Seat: p)))
            .GroupBy(x => x.Seat.Player.PlayerId)
            .Select(group =>
            {
                var list = group.ToList();
                int Count(MafiaRolesEnum role, bool won = false) => list.Count(x => x.Seat.Role == role && (!won || x.Seat.Win == true));
                return new ClosedTableTournamentPlaceDto
                {
                    PlayerId = group.Key,
                    PlayerName = store.MainInfo(group.Key).Name,
                    TotalPoints = Math.Round(list.Sum(x => TrPoints(x.Seat)), 3),
                    BonusPointsSum = Math.Round(list.Sum(x => x.Seat.AddPoints.GetValueOrDefault() + x.Seat.LxPoints), 3),
                    AddPointsSum = Math.Round(list.Sum(x => x.Seat.AddPoints.GetValueOrDefault()), 3),
                    EstimatedAddPointsSum = estimate ? Math.Round(list.Sum(x => Estimate(x.Seat)), 3) : null,
                    PenaltyPoints = Math.Round(list.Sum(x => x.Seat.NegativePoints.GetValueOrDefault()), 3),
                    LxPointsSum = Math.Round(list.Sum(x => x.Seat.LxPoints), 3),
                    CiPointsSum = Math.Round(list.Sum(x => x.Seat.Ci.GetValueOrDefault()), 3),
                    KilledFirstCount = list.Count(x => TrFirstBlood(x.Seat)),
                    GamesCount = list.Count,
                    WinsCount = list.Count(x => x.Seat.Win == true),
                    GamesAsCitizen = Count(MafiaRolesEnum.Citizen), WinsAsCitizen = Count(MafiaRolesEnum.Citizen, true),
                    GamesAsSheriff = Count(MafiaRolesEnum.Sheriff), WinsAsSheriff = Count(MafiaRolesEnum.Sheriff, true),
                    GamesAsMafia = Count(MafiaRolesEnum.Mafia), WinsAsMafia = Count(MafiaRolesEnum.Mafia, true),
                    GamesAsDon = Count(MafiaRolesEnum.Don), WinsAsDon = Count(MafiaRolesEnum.Don, true),
                    Games = list.Select(x => new ClosedTablePlayerGameDto
                    {
                        GameId = x.Game.Id, GameNumber = x.Game.GameNumber, TableNumber = x.Game.TableNumber,
                        Slot = x.Seat.Slot, Role = x.Seat.Role, Win = x.Seat.Win,
                        BasePoints = x.Seat.BasePoints, AddPoints = x.Seat.AddPoints,
                        EstimatedAddPoints = estimate ? Math.Round(Estimate(x.Seat), 3) : null,
                        PenaltyPoints = x.Seat.NegativePoints, LxPoints = x.Seat.LxPoints, CiPoints = x.Seat.Ci,
                        TotalPoints = Math.Round(TrPoints(x.Seat), 3),
                    }).ToList(),
                };
            })
            .OrderByDescending(r => r.TotalPoints).ThenBy(r => r.PlayerName).ToList();
        for (var i = 0; i < rows.Count; i++) rows[i].Number = i + 1;
        return rows;
    }

    /// <summary>The tournament's seating: its played games, else its published seating.</summary>
    private List<MafiaTournamentPromoGameDto> TrSeating(int tournamentId)
    {
        var played = TrTournamentGames(tournamentId).Select(g => new MafiaTournamentPromoGameDto
        {
            GameNumber = g.GameNumber,
            TableNumber = g.TableNumber,
            Players = g.Players.OrderBy(p => p.Slot).Select(p => p.Player).ToList(),
        }).ToList();
        if (played.Count > 0) return played;
        return (store.TournamentSeatings.GetValueOrDefault(tournamentId) ?? new())
            .Select((players, i) => new MafiaTournamentPromoGameDto
            {
                TableNumber = 1,
                GameNumber = i + 1,
                Players = players.Select(id => store.MainInfo(store.PlayerOfAccount(id))).ToList(),
            }).ToList();
    }

    // ---- promos ----

    private MafiaTournamentPromoFilterDto? TrBuiltPromo(int tournamentId) =>
        store.TournamentPromos.FirstOrDefault(p => p.TournamentId == tournamentId);

    private void TrAddTournamentPromoFunctions()
    {
        table["tournaments_get_existing_promos"] = _ => store.TournamentPromos;
        // Building a new promo is a paid feature nobody has here, so only the built ones open.
        table["tournaments_get_promo_by_id"] = request =>
        {
            var f = request.Body<MafiaTournamentPromoFilterDto>();
            var tournament = store.Tournament(f.TournamentId);
            if (tournament is null || TrBuiltPromo(f.TournamentId) is null) return Results.Unauthorized();
            var filter = new PsGameFilter(f.Organizations?.ToArray(), f.From, f.To, f.OnlineFilter, null);
            var ids = TrParticipantIds(f.TournamentId);
            return new MafiaTournamentPromoDto
            {
                TournamentName = tournament.Name,
                IsPending = false,
                TotalParticipants = ids.Count,
                ParticipantsStatistics = ids.Select(id => PsIndividualStats(id, filter)).ToList(),
            };
        };
        table["tournaments_get_best_pairs_promo_by_id"] = request =>
        {
            var f = request.Body<MafiaTournamentPromoFilterDto>();
            if (TrBuiltPromo(f.TournamentId) is null) return Results.Unauthorized();
            return TrBestPairs(TrParticipantIds(f.TournamentId).ToHashSet(), new PsGameFilter(f.Organizations?.ToArray(), f.From, f.To, f.OnlineFilter, null));
        };
        table["tournaments_get_promo_future_games_by_id"] = request =>
        {
            var f = request.Body<MafiaTournamentPromoFilterDto>();
            if (TrBuiltPromo(f.TournamentId) is null) return Results.Unauthorized();
            return new MafiaTournamentFutureGamesDto { IsPending = false, Games = TrSeating(f.TournamentId) };
        };
        table["tournaments_get_promo_files_by_id"] = request =>
        {
            var f = request.Body<MafiaTournamentPromoFilterDto>();
            if (TrBuiltPromo(f.TournamentId) is null) return Results.Unauthorized();
            // The badge files are drawn by the real backend; the stand-in only counts the badges.
            return new TournamentPromoFilesDto
            {
                IsPending = false,
                BadgesCount = TrParticipantIds(f.TournamentId).Count,
                ErrorMessage = "Файлы бейджей в этой сборке не создаются.",
            };
        };
    }

    private MafiaTournamentPromoBestPairsDto TrBestPairs(HashSet<int> participants, PsGameFilter filter)
    {
        var games = store.Games.Where(g => TrGameMatches(g, filter)).ToList();
        var pairs = new List<SmallPlayersComparisonResultDto>();
        var ids = participants.OrderBy(i => i).ToList();
        for (var a = 0; a < ids.Count; a++)
        for (var b = a + 1; b < ids.Count; b++)
        {
            var together = games.Select(g => (Game: g, P1: g.Players.FirstOrDefault(p => p.Player.PlayerId == ids[a]), P2: g.Players.FirstOrDefault(p => p.Player.PlayerId == ids[b])))
                .Where(x => x.P1 is not null && x.P2 is not null).ToList();
            if (together.Count == 0) continue;
            var redRed = together.Where(x => TrIsRed(x.P1!.Role) && TrIsRed(x.P2!.Role)).ToList();
            var blackBlack = together.Where(x => !TrIsRed(x.P1!.Role) && !TrIsRed(x.P2!.Role)).ToList();
            pairs.Add(new SmallPlayersComparisonResultDto
            {
                Player1 = store.MainInfo(ids[a]),
                Player2 = store.MainInfo(ids[b]),
                TotalGames = together.Count,
                GamesRedRed = redRed.Count,
                WinRateRedRed = TrRate(redRed.Count(x => x.P1!.Win == true), redRed.Count),
                BestRedRedGame = redRed.Where(x => x.P1!.Win == true).Select(x => x.Game).FirstOrDefault(),
                GamesBlackBlack = blackBlack.Count,
                WinRateBlackBlack = TrRate(blackBlack.Count(x => x.P1!.Win == true), blackBlack.Count),
                BestBlackBlackGame = blackBlack.Where(x => x.P1!.Win == true).Select(x => x.Game).FirstOrDefault(),
                BestGame = together.Where(x => x.P1!.Win == true).Select(x => x.Game).FirstOrDefault(),
            });
        }

        var red = pairs.Where(p => p.GamesRedRed > 0).ToList();
        var black = pairs.Where(p => p.GamesBlackBlack > 0).ToList();
        return new MafiaTournamentPromoBestPairsDto
        {
            IsPending = false,
            TotalBestPairs = pairs.Count,
            TopStrongestRedPairs = red.OrderByDescending(p => p.WinRateRedRed).ThenByDescending(p => p.GamesRedRed).Take(5).ToList(),
            TopWeakestRedPairs = red.OrderBy(p => p.WinRateRedRed).ThenByDescending(p => p.GamesRedRed).Take(5).ToList(),
            StrongestBlackPairs = black.OrderByDescending(p => p.WinRateBlackBlack).ThenByDescending(p => p.GamesBlackBlack).Take(5).ToList(),
            WeakestBlackPairs = black.OrderBy(p => p.WinRateBlackBlack).ThenByDescending(p => p.GamesBlackBlack).Take(5).ToList(),
            TheMostGamesTogetherPairs = pairs.OrderByDescending(p => p.TotalGames).Take(5).ToList(),
            TheLeastGamesTogetherPairs = pairs.OrderBy(p => p.TotalGames).Take(5).ToList(),
        };
    }

    // ---- player assistant ----

    private void TrAddPlayerAssistantFunctions()
    {
        // A paid feature: admins and premium users, or the author of a completed order for it.
        table["tournament_get_player_assistant_by_filter"] = request =>
        {
            var f = request.Body<TournamentAssistantFilterDto>();
            var tournament = store.Tournament(f.TournamentId);
            var ordered = store.PaidRequests
                .Where(p => p.RequestType == PaidRequestTypes.AssistFullTournament && p.Status == PaidRequestStatus.Completed
                    && string.Equals(p.Author, request.Email, StringComparison.OrdinalIgnoreCase))
                .Select(p => TournamentAssistantFilterDto.FromString(p.RequestFilter))
                .Any(o => o.PlayerId == f.PlayerId && o.TournamentId == f.TournamentId);
            if (tournament is null || !(CtrMayUsePremium(request.Email) || ordered)) return Results.Unauthorized();
            // The player's coming games are the seating's games with the player; the figures come
            // from the games played before the tournament.
            var filter = new PsGameFilter(null, null, tournament.Date?.AddDays(-1), null, null);
            var games = TrSeating(f.TournamentId).Where(g => g.Players.Any(p => p.PlayerId == f.PlayerId)).ToList();
            MainPlayerPairStatisticsDto Pair(int id)
            {
                if (id == f.PlayerId) return new MainPlayerPairStatisticsDto(0, PsIndividualStats(id, filter), null);
                var vs = PsCompare(id, f.PlayerId, filter);
                return new MainPlayerPairStatisticsDto(vs.GamesTogether.Count, vs.Player1Statistics, vs);
            }

            return new TournamentAssistantDto
            {
                ParticipantsStatistics = games.SelectMany(g => g.Players.Select(p => p.PlayerId)).Distinct().Select(Pair).ToList(),
                FutureGamesInsights = games.Select(g => new FutureGameInsightsDto
                {
                    Game = g,
                    GamesBestPairs = TrBestPairs(g.Players.Select(p => p.PlayerId).ToHashSet(), filter),
                }).ToList(),
            };
        };
    }

    // ---- excused places ----

    private bool TrTournamentAdmin(Request request) =>
        store.Users.Any(u => string.Equals(u.Email, request.Email, StringComparison.OrdinalIgnoreCase) && u.Role >= UserRoles.Admin);

    private IgnoreTournamentPlaceDto TrIgnorePlaceAnswer(IgnoreTournamentPlaceDto p) => new()
    {
        Id = p.Id,
        Tournament = store.Tournament(p.Tournament.Id) ?? p.Tournament,
        PlayerInfo = store.PlayerInfos.FirstOrDefault(i => i.Id == p.PlayerInfo.Id) ?? p.PlayerInfo,
        Author = p.Author,
        Reason = p.Reason,
        DateCreated = p.DateCreated,
        FileUrl = p.FileUrl,
    };

    private void TrAddIgnorePlaceFunctions()
    {
        table["select_ignore_tournament_places"] = request => !TrTournamentAdmin(request)
            ? Results.StatusCode(403)
            : new SelectIgnoreTournamentPlacesQueryResult
            {
                Records = store.IgnoreTournamentPlaces.Select(TrIgnorePlaceAnswer).OrderByDescending(p => p.DateCreated).ToList()
            };
        table["create_ignore_tournament_place"] = request =>
        {
            if (!TrTournamentAdmin(request)) return Results.StatusCode(403);
            var c = request.Body<CreateIgnoreTournamentPlaceCommand>();
            if (store.Tournament(c.TournamentId) is null || store.PlayerInfos.All(i => i.Id != c.PlayerInfoId))
                return Results.BadRequest("Турнир или игрок не найден.");
            var id = store.IgnoreTournamentPlaces.Select(p => p.Id).DefaultIfEmpty().Max() + 1;
            var fileUrl = $"/files/ignore-places/{id}-{c.FileName}";
            store.IgnoreTournamentPlaces.Add(new IgnoreTournamentPlaceDto
            {
                Id = id,
                Tournament = new MafiaTournamentDto { Id = c.TournamentId },
                PlayerInfo = new MafiaPlayerInfoDto { Id = c.PlayerInfoId },
                Author = string.IsNullOrEmpty(c.Author) ? request.Email ?? string.Empty : c.Author,
                Reason = c.Reason ?? string.Empty,
                DateCreated = c.DateCreated == default ? DateTime.UtcNow : c.DateCreated,
                FileUrl = fileUrl,
            });
            store.IgnoreTournamentPlaceFiles[fileUrl] = c.FileContent;
            return id;
        };
        table["delete_ignore_tournament_place"] = request =>
        {
            if (!TrTournamentAdmin(request)) return Results.StatusCode(403);
            var c = request.Body<DeleteIgnoreTournamentPlaceCommand>();
            return store.IgnoreTournamentPlaces.RemoveAll(p => p.Id == c.Id) > 0 ? c.Id : Results.NotFound();
        };
    }

    // ---- organisation statistics ----

    private MafiaOrgStatisticsDto TrOrgStatistics(GetMafiaOrgStatisticsFilter f)
    {
        var orgs = f.Organizations ?? [];
        bool OrgMatches(MafiaOrganizations org) => orgs.Length == 0 || orgs.Contains(org);
        var from = f.DateFrom?.Date ?? DateTime.MinValue;
        var to = f.DateTo?.Date.AddDays(1) ?? DateTime.MaxValue;
        var games = store.Games.Where(g => OrgMatches(g.Organization) && g.Date >= from && g.Date < to).ToList();
        var tournaments = store.Tournaments
            .Where(t => OrgMatches(t.Org) && t.Canceled != true && t.Date >= from && t.Date < to && games.Any(g => g.TournamentId == t.Id)).ToList();
        Cities? CityOf(MafiaGameDto g) => store.Tournament(g.TournamentId)?.CityCode;

        var byCity = games.Where(g => CityOf(g) is not null).GroupBy(g => CityOf(g)!.Value)
            .Select(g => new DataByCityDto<int> { City = g.Key, Data = g.Count() }).OrderByDescending(c => c.Data).ToList();
        return new MafiaOrgStatisticsDto
        {
            GamesByCities = byCity,
            GamesByCountries = byCity.GroupBy(c => CountriesLibrary.GetCountry(c.City))
                .Select(g => new DataByCountryDto { Country = g.Key, Data = g.Sum(c => c.Data) }).OrderByDescending(c => c.Data).ToList(),
            TournamentsCount = tournaments.Count,
            GamesCount = games.Count,
            UniquePlayersCount = games.SelectMany(g => g.Players).Select(p => p.Player.PlayerId).Distinct().Count(),
            GamesByMonths = games.GroupBy(g => g.Date.ToString("yyyy-MM")).OrderBy(g => g.Key)
                .Select(g => new TwoValuesDto<string, int> { Item1 = g.Key, Item2 = g.Count() }).ToList(),
            TournamentsByMonths = tournaments.GroupBy(t => t.Date!.Value.ToString("yyyy-MM")).OrderBy(g => g.Key)
                .Select(g => new TwoValuesDto<string, int> { Item1 = g.Key, Item2 = g.Count() }).ToList(),
            Health = TrHealth(OrgMatches, f.DateTo?.Date ?? DateTime.Today),
        };
    }

    /// <summary>
    /// Community health of the organisations up to a day: unique players in the last three 6- and
    /// 12-month periods, played tournaments per year (big ones: 30+ players) and how many newcomers of
    /// each of the last years still played later.
    /// </summary>
    private GetMafiaHealthQueryResult TrHealth(Func<MafiaOrganizations, bool> orgMatches, DateTime end)
    {
        var games = store.Games.Where(g => orgMatches(g.Organization) && g.Date < end.AddDays(1)).ToList();
        int Unique(DateTime from, DateTime to) =>
            games.Where(g => g.Date >= from && g.Date < to).SelectMany(g => g.Players).Select(p => p.Player.PlayerId).Distinct().Count();
        UniquePlayersByPeriod Periods(int months)
        {
            var top = end.AddDays(1);
            return new UniquePlayersByPeriod
            {
                RecentPeriod = Unique(top.AddMonths(-months), top),
                PreviousPeriod = Unique(top.AddMonths(-2 * months), top.AddMonths(-months)),
                TwoPeriodsAgo = Unique(top.AddMonths(-3 * months), top.AddMonths(-2 * months)),
                ThreePeriodsAgo = Unique(top.AddMonths(-4 * months), top.AddMonths(-3 * months)),
            };
        }

        var played = games.GroupBy(g => g.TournamentId)
            .Select(g => (Year: g.Min(x => x.Date).Year, Players: g.SelectMany(x => x.Players).Select(p => p.Player.PlayerId).Distinct().Count())).ToList();
        TournamentsCountByYear PerYear(int minPlayers) => new()
        {
            TournamentsPerYearLastYear = played.Count(t => t.Year == end.Year && t.Players >= minPlayers),
            TournamentsPerYear1YearAgo = played.Count(t => t.Year == end.Year - 1 && t.Players >= minPlayers),
            TournamentsPerYear2YearsAgo = played.Count(t => t.Year == end.Year - 2 && t.Players >= minPlayers),
        };

        var firstYear = games.SelectMany(g => g.Players.Select(p => (p.Player.PlayerId, g.Date.Year)))
            .GroupBy(x => x.PlayerId).ToDictionary(g => g.Key, g => g.Min(x => x.Year));
        bool ActiveIn(int playerId, int year) => games.Any(g => g.Date.Year == year && g.Players.Any(p => p.Player.PlayerId == playerId));
        GetMafiaHealthQueryResult.RetentionRecord? Retention(int year)
        {
            var started = firstYear.Where(x => x.Value == year).Select(x => x.Key).ToList();
            if (started.Count == 0) return null;
            return new GetMafiaHealthQueryResult.RetentionRecord
            {
                InitialNumber = started.Count,
                ActiveTwoYearsAgo = started.Count(id => ActiveIn(id, end.Year - 2)),
                ActiveYearAgo = started.Count(id => ActiveIn(id, end.Year - 1)),
                ActiveNow = started.Count(id => ActiveIn(id, end.Year)),
            };
        }

        return new GetMafiaHealthQueryResult
        {
            UniquePlayer6MonthsInterval = Periods(6),
            UniquePlayer12MonthsInterval = Periods(12),
            TotalTournamentsCount = PerYear(0),
            BigTournamentsCount = PerYear(30),
            NewPlayersStarted3YearsAgo = Retention(end.Year - 3),
            NewPlayersStarted2YearsAgo = Retention(end.Year - 2),
            NewPlayersStarted1YearAgo = Retention(end.Year - 1),
            NewPlayersStartedLastYear = firstYear.Count(x => x.Value == end.Year),
        };
    }
}
