// Part of the backend stand-in: the player statistics functions (individual, roles, pairs,
// comparison, achievements), counted from the seeded games and Elo rows.
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.ComparePlayers;
using CalnoLix.Models.QueryResults;
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Utils;

namespace CalnoLix.Api;

/// <summary>
/// Stand-in player statistics (area Player): every count (games, wins, per role, per org, pairs,
/// places) is counted from the seeded games and Elo rows that the query's filters select; rates
/// are those counts in percent; percentile thresholds are taken over all seeded players.
/// "First blood" is read as a game where the player got best-move points (LxPoints > 0 or LX set).
/// </summary>
public partial class Functions
{

    private sealed record PsPlayerGame(MafiaGameDto Game, MafiaPlayerInGameDto Me);

    private sealed record PsGameFilter(MafiaOrganizations[]? Orgs, DateTime? From, DateTime? To, bool? Online, GamesStatus[]? Statuses);

    private static bool PsIsRed(MafiaRolesEnum role) => role is MafiaRolesEnum.Citizen or MafiaRolesEnum.Sheriff;

    private static bool PsFirstBlood(MafiaPlayerInGameDto p) => p.LxPoints > 0 || !string.IsNullOrEmpty(p.LX);

    private static double PsRate(int part, int total) => total == 0 ? 0 : 100d * part / total;

    private static double PsAvg(IEnumerable<double> values)
    {
        var list = values.ToList();
        return list.Count == 0 ? 0 : Math.Round(list.Average(), 3);
    }

    private bool PsGameMatches(MafiaGameDto game, PsGameFilter f)
    {
        if (f.Orgs is { Length: > 0 } && !f.Orgs.Contains(game.Organization)) return false;
        if (f.From is not null && game.Date < f.From.Value.Date) return false;
        if (f.To is not null && game.Date >= f.To.Value.Date.AddDays(1)) return false;
        if (f.Online is not null)
        {
            var online = store.Tournament(game.TournamentId)?.Offline == false;
            if (online != f.Online.Value) return false;
        }

        return true;
    }

    private static bool PsStatusMatches(MafiaPlayerInGameDto me, GamesStatus[]? statuses) =>
        statuses is not { Length: 1 } || (statuses[0] == GamesStatus.Won ? me.Win == true : me.Win != true);

    /// <summary>The games of one player that the filters select, newest first.</summary>
    private List<PsPlayerGame> PsPlayerGames(int playerId, PsGameFilter f) =>
        store.Games
            .Where(g => PsGameMatches(g, f))
            .Select(g => new PsPlayerGame(g, g.Players.FirstOrDefault(p => p.Player.PlayerId == playerId)!))
            .Where(x => x.Me is not null && PsStatusMatches(x.Me, f.Statuses))
            .OrderByDescending(x => x.Game.Date).ThenByDescending(x => x.Game.GameNumber)
            .ToList();

    private CurrentAndMaxEloDto? PsEloOf(int playerId, MafiaEloType type)
    {
        var rows = store.EloRows.Where(r => r.PlayerInfo.PlayerId == playerId && r.EloType == type)
            .OrderBy(r => r.Tournament.Date).ToList();
        return rows.Count == 0 ? null : new CurrentAndMaxEloDto { CurrentElo = rows[^1], MaxElo = rows.MaxBy(r => r.EloAfter) };
    }

    private IndividualPlayerRoleStatisticsDto PsRoleStats(int playerId, IEnumerable<PsPlayerGame> source, MafiaRolesEnum? role, Func<MafiaRolesEnum, bool>? roleFilter = null)
    {
        var rows = source.Where(x => roleFilter?.Invoke(x.Me.Role) ?? (role is null || x.Me.Role == role)).ToList();
        var won = rows.Where(x => x.Me.Win == true).ToList();
        var lost = rows.Where(x => x.Me.Win != true).ToList();
        var fb = rows.Where(x => PsFirstBlood(x.Me)).ToList();
        var notFb = rows.Where(x => !PsFirstBlood(x.Me)).ToList();
        var withAdd = rows.Where(x => x.Me.AddPoints > 0).ToList();
        var black = rows.Where(x => !PsIsRed(x.Me.Role)).ToList();
        var sheriffKilled = black.Count(x => x.Game.Players.Any(p => p.Role == MafiaRolesEnum.Sheriff && PsFirstBlood(p)));
        return new IndividualPlayerRoleStatisticsDto
        {
            Player = store.MainInfo(playerId),
            Role = role,
            Elo = PsEloOf(playerId, MafiaEloType.AllTimeV2),
            GamesCount = rows.Count,
            Wins = won.Count,
            WinRate = PsRate(won.Count, rows.Count),
            PlayerStrength = Math.Round(100d * (won.Count + 1) / (rows.Count + 2), 2),
            RedGamesCount = rows.Count - black.Count,
            BlackGamesCount = black.Count,
            AverageBonus = PsAvg(rows.Select(x => x.Me.TotalAddPoints)),
            AverageBonusWon = PsAvg(won.Select(x => x.Me.TotalAddPoints)),
            AverageBonusLost = PsAvg(lost.Select(x => x.Me.TotalAddPoints)),
            AverageNegativeBonus = PsAvg(rows.Select(x => x.Me.NegativePoints ?? 0)),
            AverageBonusInFirstBloodGames = PsAvg(fb.Select(x => x.Me.TotalAddPoints)),
            AverageBonusInNotFirstBloodGames = PsAvg(notFb.Select(x => x.Me.TotalAddPoints)),
            GamesWithAddPointsCount = withAdd.Count,
            GamesWithAddPointsRate = PsRate(withAdd.Count, rows.Count),
            GamesWithAddPointsWinCount = withAdd.Count(x => x.Me.Win == true),
            GamesWithAddPointsWinRate = PsRate(withAdd.Count(x => x.Me.Win == true), won.Count),
            GamesWithAddPointsLostCount = withAdd.Count(x => x.Me.Win != true),
            GamesWithAddPointsLostRate = PsRate(withAdd.Count(x => x.Me.Win != true), lost.Count),
            GamesWithHighAddPointsCount = rows.Count(x => x.Me.AddPoints >= 0.5),
            GamesWithHighAddPointsRate = PsRate(rows.Count(x => x.Me.AddPoints >= 0.5), rows.Count),
            GamesWithNegativePointsCount = rows.Count(x => x.Me.NegativePoints < 0),
            GamesWithNegativePointsRate = PsRate(rows.Count(x => x.Me.NegativePoints < 0), rows.Count),
            CountOfFirstBlood = fb.Count,
            FirstBloodRate = PsRate(fb.Count, rows.Count),
            FirstBloodGamesCount = fb.Count,
            NotFirstBloodGamesCount = notFb.Count,
            WinsInFirstBloodGamesCount = fb.Count(x => x.Me.Win == true),
            WinsInNotFirstBloodGamesCount = notFb.Count(x => x.Me.Win == true),
            WinRateInFirstBloodGames = PsRate(fb.Count(x => x.Me.Win == true), fb.Count),
            WinRateInNotFirstBloodGames = PsRate(notFb.Count(x => x.Me.Win == true), notFb.Count),
            // Best move: 0.25 points per black player named.
            LxRate = PsAvg(fb.Select(x => x.Me.LxPoints)),
            LxCounts = fb.GroupBy(x => (int)Math.Round(x.Me.LxPoints / 0.25)).OrderByDescending(g => g.Key)
                .Select(g => new IndividualPlayerRoleStatisticsDto.LxCountDto { Lx = g.Key, LxString = $"{g.Key} из 3", Count = g.Count() }).ToList(),
            SheriffKillCount = sheriffKilled,
            SheriffKillRate = PsRate(sheriffKilled, black.Count),
        };
    }

    private List<PlayerTournamentStatisticsDto> PsTournamentStats(int playerId, List<PsPlayerGame> games) =>
        games.GroupBy(x => x.Game.TournamentId).Select(g =>
        {
            var t = store.Tournament(g.Key);
            var place = store.EloRows.FirstOrDefault(r => r.PlayerInfo.PlayerId == playerId && r.Tournament.Id == g.Key && r.EloType == MafiaEloType.AllTimeV2);
            int Total(MafiaRolesEnum role) => g.Count(x => x.Me.Role == role);
            int Won(MafiaRolesEnum role) => g.Count(x => x.Me.Role == role && x.Me.Win == true);
            return new PlayerTournamentStatisticsDto
            {
                TournamentId = g.Key,
                TournamentName = t?.Name ?? string.Empty,
                TournamentUrl = t?.Url ?? string.Empty,
                TournamentDate = t?.Date ?? g.First().Game.Date,
                Organization = t?.Org ?? MafiaOrganizations.None,
                City = t?.CityCode ?? default,
                Place = place?.Place ?? 0,
                PlayersCount = place?.PlayersCount ?? t?.MembersCount ?? 0,
                TotalGames = g.Count(),
                AverageBonus = PsAvg(g.Select(x => x.Me.TotalAddPoints)),
                AverageBonusWon = PsAvg(g.Where(x => x.Me.Win == true).Select(x => x.Me.TotalAddPoints)),
                AverageBonusLost = PsAvg(g.Where(x => x.Me.Win != true).Select(x => x.Me.TotalAddPoints)),
                WonCitizen = Won(MafiaRolesEnum.Citizen), TotalCitizen = Total(MafiaRolesEnum.Citizen),
                WonSheriff = Won(MafiaRolesEnum.Sheriff), TotalSheriff = Total(MafiaRolesEnum.Sheriff),
                WonMafia = Won(MafiaRolesEnum.Mafia), TotalMafia = Total(MafiaRolesEnum.Mafia),
                WonDon = Won(MafiaRolesEnum.Don), TotalDon = Total(MafiaRolesEnum.Don),
            };
        }).OrderByDescending(t => t.TournamentDate).ToList();

    private IndividualPlayerStatisticsDto PsIndividualStats(int playerId, PsGameFilter f)
    {
        var games = PsPlayerGames(playerId, f);
        var tournaments = PsTournamentStats(playerId, games);
        var placed = tournaments.Where(t => t.Place > 0 && t.PlayersCount > 0).ToList();
        // A best game lists the player's own seat first: the views read Players[0].
        var best = (Func<PsPlayerGame, bool> pick) => games.Where(pick).Where(x => x.Me.Win == true)
            .OrderByDescending(x => x.Me.TotalAddPoints).Select(PsSeatFirst).FirstOrDefault();
        var pairs = PsPairRows(playerId, games);
        return new IndividualPlayerStatisticsDto
        {
            PlayerInfo = store.MainInfo(playerId),
            GlobalCurrentAndMaxElo = PsEloOf(playerId, MafiaEloType.AllTimeV2),
            LastYearCurrentAndMaxElo = PsEloOf(playerId, MafiaEloType.OneYearV2),
            FirstGameDate = games.Count == 0 ? null : games.Min(x => x.Game.Date),
            TournamentsStatistics = tournaments,
            TotalTournamentsCount = tournaments.Count,
            AverageRelativePlace = placed.Count == 0 ? 0 : Math.Round(placed.Average(t => 100d * t.Place / t.PlayersCount), 2),
            FirstPlaceCount = placed.Count(t => t.Place == 1),
            SecondPlaceCount = placed.Count(t => t.Place == 2),
            ThirdPlaceCount = placed.Count(t => t.Place == 3),
            Top10Count = placed.Count(t => t.Place <= 10),
            Top1Rate = PsRate(placed.Count(t => t.Place == 1), placed.Count),
            Top3Rate = PsRate(placed.Count(t => t.Place <= 3), placed.Count),
            Top10Rate = PsRate(placed.Count(t => t.Place <= 10), placed.Count),
            AllRoleStatistics = PsRoleStats(playerId, games, null),
            RedRoleStatistics = PsRoleStats(playerId, games, null, PsIsRed),
            CitizenRoleStatistics = PsRoleStats(playerId, games, MafiaRolesEnum.Citizen),
            SheriffRoleStatistics = PsRoleStats(playerId, games, MafiaRolesEnum.Sheriff),
            MafiaRoleStatistics = PsRoleStats(playerId, games, MafiaRolesEnum.Mafia),
            DonRoleStatistics = PsRoleStats(playerId, games, MafiaRolesEnum.Don),
            BestPartnerRed = PsTopPairs(pairs.Where(p => p.Same && PsIsRed(p.MyRole)), byWins: true, 1).FirstOrDefault(),
            BestPartnerBlack = PsTopPairs(pairs.Where(p => p.Same && !PsIsRed(p.MyRole)), byWins: true, 1).FirstOrDefault(),
            BestGameRed = best(x => PsIsRed(x.Me.Role)),
            BestGameBlack = best(x => !PsIsRed(x.Me.Role)),
            BestGameCitizen = best(x => x.Me.Role == MafiaRolesEnum.Citizen),
            BestGameSheriff = best(x => x.Me.Role == MafiaRolesEnum.Sheriff),
            BestGameMafia = best(x => x.Me.Role == MafiaRolesEnum.Mafia),
            BestGameDon = best(x => x.Me.Role == MafiaRolesEnum.Don),
        };
    }

    private MafiaGameDto PsSeatFirst(PsPlayerGame x)
    {
        var game = GameAnswer(x.Game, false);
        game.Players = game.Players.OrderBy(p => p != x.Me).ToList();
        return game;
    }

    /// <summary>The referees of the player's games, the highest average extra points first.</summary>
    private PlayerRefereePairCustomResultDto[] PsTopReferees(IEnumerable<PsPlayerGame> games) =>
        games.Where(x => x.Game.Referee is not null).GroupBy(x => x.Game.Referee!.PlayerId)
            .Select(g => new PlayerRefereePairCustomResultDto
            {
                Referee = store.MainInfo(g.Key),
                GamesCount = g.Count(),
                AveragePoints = PsAvg(g.Select(x => x.Me.AddPoints ?? 0)),
            })
            .OrderByDescending(r => r.AveragePoints).ThenByDescending(r => r.GamesCount).ThenBy(r => r.Referee.Name)
            .Take(3)
            .ToArray();

    // ---- pairs: one row per (game, other player) ----

    private sealed record PsPairRow(int OtherId, MafiaRolesEnum MyRole, MafiaRolesEnum OtherRole, bool Same, bool Win);

    private static List<PsPairRow> PsPairRows(int playerId, List<PsPlayerGame> games) =>
        games.SelectMany(x => x.Game.Players.Where(p => p.Player.PlayerId != playerId)
            .Select(p => new PsPairRow(p.Player.PlayerId, x.Me.Role, p.Role, PsIsRed(p.Role) == PsIsRed(x.Me.Role), x.Me.Win == true))).ToList();

    /// <summary>
    /// Pairs with at least minGames shared games, the most wins (byWins true), losses (false) or
    /// games (null) first; byRate puts the highest win (or loss) rate first instead.
    /// </summary>
    private PlayersPairCustomResultDto[] PsTopPairs(IEnumerable<PsPairRow> rows, bool? byWins, int top, int? minGames = null, bool byRate = false) =>
        rows.GroupBy(r => r.OtherId)
            .Select(g => new PlayersPairCustomResultDto
            {
                OpponentPlayer = store.MainInfo(g.Key),
                TotalGamesCount = g.Count(),
                WinsCount = g.Count(r => r.Win),
                LoosesCount = g.Count(r => !r.Win),
                WinRate = Math.Round(PsRate(g.Count(r => r.Win), g.Count()), 2),
            })
            .Where(p => minGames is null || p.TotalGamesCount >= minGames)
            .Where(p => byWins switch { true => p.WinsCount > 0, false => p.LoosesCount > 0, _ => true })
            .OrderByDescending(p => byRate ? (byWins == false ? 100 - p.WinRate : p.WinRate) : byWins switch { true => p.WinsCount, false => p.LoosesCount, _ => p.TotalGamesCount })
            .ThenByDescending(p => p.TotalGamesCount)
            .ThenBy(p => p.OpponentPlayer.Name)
            .Take(top <= 0 ? 3 : top)
            .ToArray();

    private SelectPlayerPairsOverviewQueryResult PsPairsOverview(int playerId, PsGameFilter f, int top, int? minGames = null)
    {
        var rows = PsPairRows(playerId, PsPlayerGames(playerId, f));
        // Without a minimum asked for, each tile takes PlayerPairsInfoComponent's: 10 shared games,
        // 5 for black-black; the role tiles ("по % побед") rank by rate.
        PlayersPairCustomResultDto[] T(Func<PsPairRow, bool> pick, bool? wins, int min = 10, bool byRate = false) => PsTopPairs(rows.Where(pick), wins, top, minGames ?? min, byRate);
        return new SelectPlayerPairsOverviewQueryResult
        {
            Top3Games = T(_ => true, null),
            Top3Win = T(_ => true, true),
            Top3Loose = T(_ => true, false),
            Top3WinSameTeam = T(r => r.Same, true),
            Top3LooseSameTeam = T(r => r.Same, false),
            Top3WinDifTeam = T(r => !r.Same, true),
            Top3LooseDifTeam = T(r => !r.Same, false),
            Top3RedRedWin = T(r => PsIsRed(r.MyRole) && PsIsRed(r.OtherRole), true, byRate: true),
            Top3RedRedLoose = T(r => PsIsRed(r.MyRole) && PsIsRed(r.OtherRole), false, byRate: true),
            Top3RedBlackWin = T(r => PsIsRed(r.MyRole) && !PsIsRed(r.OtherRole), true, byRate: true),
            Top3RedBlackLoose = T(r => PsIsRed(r.MyRole) && !PsIsRed(r.OtherRole), false, byRate: true),
            Top3BlackBlackWin = T(r => !PsIsRed(r.MyRole) && !PsIsRed(r.OtherRole), true, 5, true),
            Top3BlackBlackLoose = T(r => !PsIsRed(r.MyRole) && !PsIsRed(r.OtherRole), false, 5, true),
            Top3BlackRedWin = T(r => !PsIsRed(r.MyRole) && PsIsRed(r.OtherRole), true, byRate: true),
            Top3BlackRedLoose = T(r => !PsIsRed(r.MyRole) && PsIsRed(r.OtherRole), false, byRate: true),
        };
    }

    // ---- global statistics: percentile thresholds over the seeded players ----

    private static readonly (GlobalStatisticsTopEnum Top, double Share)[] PsTopShares =
    [
        (GlobalStatisticsTopEnum.Top1, 0.01), (GlobalStatisticsTopEnum.Top5, 0.05), (GlobalStatisticsTopEnum.Top10, 0.10),
        (GlobalStatisticsTopEnum.Top25, 0.25), (GlobalStatisticsTopEnum.Top50, 0.50), (GlobalStatisticsTopEnum.Top75, 0.75),
        (GlobalStatisticsTopEnum.Top90, 0.90), (GlobalStatisticsTopEnum.Top100, 1.0),
    ];

    /// <summary>Value a player needs to be in each top share (higher is better unless ascending).</summary>
    private static Dictionary<GlobalStatisticsTopEnum, double> PsThresholds(IEnumerable<double> values, bool ascending = false)
    {
        var sorted = ascending ? values.OrderBy(v => v).ToList() : values.OrderByDescending(v => v).ToList();
        if (sorted.Count == 0) return new();
        return PsTopShares.ToDictionary(s => s.Top,
            s => Math.Round(sorted[Math.Clamp((int)Math.Ceiling(s.Share * sorted.Count) - 1, 0, sorted.Count - 1)], 4));
    }

    private T PsRoleGlobal<T>(List<IndividualPlayerRoleStatisticsDto> stats, Dictionary<int, List<PsPlayerGame>> games, Func<MafiaRolesEnum, bool> roleFilter) where T : BaseRoleGlobalStatisticsDto, new()
    {
        var played = stats.Where(s => s.GamesCount > 0).ToList();
        Dictionary<GlobalStatisticsTopEnum, double> Of(Func<IndividualPlayerRoleStatisticsDto, double> metric, bool ascending = false) =>
            PsThresholds(played.Select(s => metric(s) / 100), ascending);
        Dictionary<GlobalStatisticsTopEnum, double> AvgAdd(MafiaOrganizations org, Func<PsPlayerGame, bool> pick) =>
            PsThresholds(games.Values.Select(list => list.Where(x => x.Game.Organization == org && roleFilter(x.Me.Role) && pick(x)).ToList())
                .Where(list => list.Count > 0).Select(list => list.Average(x => x.Me.TotalAddPoints)));
        var result = new T
        {
            WinRateGlobalStatistics = Of(s => s.WinRate),
            WinRateFirstBloodGlobalStatistics = Of(s => s.WinRateInFirstBloodGames),
            WinRateNotFirstBloodGlobalStatistics = Of(s => s.WinRateInNotFirstBloodGames),
            GamesWithAddPointsRateGlobalStatistics = Of(s => s.GamesWithAddPointsRate),
            GamesWithHighAddPointsRateGlobalStatistics = Of(s => s.GamesWithHighAddPointsRate),
            WinGamesWithAddPointsRateGlobalStatistics = Of(s => s.GamesWithAddPointsWinRate),
            LostGamesWithAddPointsRateGlobalStatistics = Of(s => s.GamesWithAddPointsLostRate),
            GamesWithNegativePointsRateGlobalStatistics = Of(s => s.GamesWithNegativePointsRate, ascending: true),
        };
        foreach (var (org, name) in new[] { (MafiaOrganizations.IMafia, "IMafia"), (MafiaOrganizations.FIIM, "FIIM"), (MafiaOrganizations.EmotionGames, "EmotionGames"), (MafiaOrganizations.MafGame, "MafGame") })
        {
            foreach (var (suffix, pick) in new (string, Func<PsPlayerGame, bool>)[] { ("", _ => true), ("FirstBlood", x => PsFirstBlood(x.Me)), ("NotFirstBlood", x => !PsFirstBlood(x.Me)), ("Win", x => x.Me.Win == true), ("Lost", x => x.Me.Win != true) })
            {
                typeof(BaseRoleGlobalStatisticsDto).GetProperty($"AvgAddPoints{suffix}{name}")?.SetValue(result, AvgAdd(org, pick));
            }
        }

        return result;
    }

    private GetGlobalStatisticsQueryResult PsGlobalStatistics()
    {
        var filter = new PsGameFilter(null, null, null, null, null);
        var ids = store.Games.SelectMany(g => g.Players).Select(p => p.Player.PlayerId).Distinct().ToList();
        var games = ids.ToDictionary(id => id, id => PsPlayerGames(id, filter));
        var individual = ids.Select(id => PsIndividualStats(id, filter)).ToList();
        List<IndividualPlayerRoleStatisticsDto> Role(Func<IndividualPlayerStatisticsDto, IndividualPlayerRoleStatisticsDto?> pick) =>
            individual.Select(pick).Where(s => s is not null).Select(s => s!).ToList();
        Dictionary<GlobalStatisticsTopEnum, double> Of(List<IndividualPlayerRoleStatisticsDto> s, Func<IndividualPlayerRoleStatisticsDto, double> metric, bool ascending = false) =>
            PsThresholds(s.Where(x => x.GamesCount > 0).Select(x => metric(x) / 100), ascending);

        var all = PsRoleGlobal<AllRolesGlobalStatisticsDto>(Role(s => s.AllRoleStatistics), games, _ => true);
        all.LxGlobalStatistics = Of(Role(s => s.AllRoleStatistics), s => s.LxRate * 100);
        all.FirstBloodGlobalStatistics = Of(Role(s => s.AllRoleStatistics), s => s.FirstBloodRate, ascending: true);
        all.SheriffKillRateGlobalStatistics = Of(Role(s => s.AllRoleStatistics), s => s.SheriffKillRate);
        var citizen = PsRoleGlobal<CitizenGlobalStatisticsDto>(Role(s => s.CitizenRoleStatistics), games, r => r == MafiaRolesEnum.Citizen);
        citizen.LxGlobalStatistics = Of(Role(s => s.CitizenRoleStatistics), s => s.LxRate * 100);
        citizen.FirstBloodGlobalStatistics = Of(Role(s => s.CitizenRoleStatistics), s => s.FirstBloodRate, ascending: true);
        var sheriff = PsRoleGlobal<SheriffGlobalStatisticsDto>(Role(s => s.SheriffRoleStatistics), games, r => r == MafiaRolesEnum.Sheriff);
        sheriff.LxGlobalStatistics = Of(Role(s => s.SheriffRoleStatistics), s => s.LxRate * 100);
        sheriff.FirstBloodGlobalStatistics = Of(Role(s => s.SheriffRoleStatistics), s => s.FirstBloodRate, ascending: true);
        var mafia = PsRoleGlobal<MafiaGlobalStatisticsDto>(Role(s => s.MafiaRoleStatistics), games, r => r == MafiaRolesEnum.Mafia);
        mafia.SheriffKillRateGlobalStatistics = Of(Role(s => s.MafiaRoleStatistics), s => s.SheriffKillRate);
        var don = PsRoleGlobal<DonGlobalStatisticsDto>(Role(s => s.DonRoleStatistics), games, r => r == MafiaRolesEnum.Don);
        don.SheriffKillRateGlobalStatistics = Of(Role(s => s.DonRoleStatistics), s => s.SheriffKillRate);
        var placed = individual.Where(s => s.TournamentsStatistics.Any(t => t.Place > 0)).ToList();
        Dictionary<GlobalStatisticsTopEnum, int> PsIntThresholds(IEnumerable<double> v, bool ascending = false) =>
            PsThresholds(v, ascending).ToDictionary(kv => kv.Key, kv => (int)kv.Value);

        return new GetGlobalStatisticsQueryResult
        {
            GlobalStatistics = new GlobalStatisticsDto
            {
                AllRolesGlobalStatisticsDto = all,
                CitizenGlobalStatisticsDto = citizen,
                SheriffGlobalStatisticsDto = sheriff,
                MafiaGlobalStatisticsDto = mafia,
                DonGlobalStatisticsDto = don,
                RedGlobalStatisticsDto = PsRoleGlobal<BaseRoleGlobalStatisticsDto>(Role(s => s.RedRoleStatistics), games, PsIsRed),
                TotalEloGlobalStatistics = PsThresholds(individual.Where(s => s.GlobalCurrentAndMaxElo?.CurrentElo is not null).Select(s => (double)s.GlobalCurrentAndMaxElo!.CurrentElo!.EloAfter)),
                LastYearEloGlobalStatistics = PsThresholds(individual.Where(s => s.LastYearCurrentAndMaxElo?.CurrentElo is not null).Select(s => (double)s.LastYearCurrentAndMaxElo!.CurrentElo!.EloAfter)),
                AverageRelativePlaceGlobalStatistics = PsThresholds(placed.Select(s => s.AverageRelativePlace / 100), ascending: true),
                Top1PlacementRateGlobalStatistics = PsThresholds(placed.Select(s => s.Top1Rate / 100)),
                Top3PlacementRateGlobalStatistics = PsThresholds(placed.Select(s => s.Top3Rate / 100)),
                Top10PlacementRateGlobalStatistics = PsThresholds(placed.Select(s => s.Top10Rate / 100)),
                TournamentsCountGlobalStatistics = PsIntThresholds(individual.Select(s => (double)s.TotalTournamentsCount)),
                GamesCountGlobalStatistics = PsIntThresholds(individual.Select(s => (double)s.AllRoleStatistics.GamesCount)),
                YearStartedGlobalStatistics = PsIntThresholds(individual.Where(s => s.FirstGameDate is not null).Select(s => (double)s.FirstGameDate!.Value.Year), ascending: true),
            },
            PercentileRankRandomPlayers = new(),
        };
    }

    partial void AddPlayerFunctions()
    {
        table["get_global_statistics"] = _ => PsGlobalStatistics();

        table["players_get_individual_statistics_by_id"] = request =>
        {
            var q = request.Body<GetPlayerStatisticsFilter>();
            return PsIndividualStats(q.PlayerId, new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, q.GamesStatusFilter));
        };

        table["players_get_statistics_by_id"] = request =>
        {
            var q = request.Body<GetPlayerStatisticsFilter>();
            if (!store.PlayerInfos.Any(i => i.PlayerId == q.PlayerId)) return Results.NotFound();
            var f = new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, q.GamesStatusFilter);
            var pairs = PsPairsOverview(q.PlayerId, f, 10, q.MinGamesPlayed);
            var games = PsPlayerGames(q.PlayerId, f);
            return new PlayerStatisticsDto
            {
                Player = store.MainInfo(q.PlayerId),
                IndividualStatistics = PsIndividualStats(q.PlayerId, f),
                Top3Games = pairs.Top3Games, Top3Win = pairs.Top3Win, Top3Loose = pairs.Top3Loose,
                Top3WinSameTeam = pairs.Top3WinSameTeam, Top3LooseSameTeam = pairs.Top3LooseSameTeam,
                Top3WinDifTeam = pairs.Top3WinDifTeam, Top3LooseDifTeam = pairs.Top3LooseDifTeam,
                Top3RedRedWin = pairs.Top3RedRedWin, Top3RedRedLoose = pairs.Top3RedRedLoose,
                Top3RedBlackWin = pairs.Top3RedBlackWin, Top3RedBlackLoose = pairs.Top3RedBlackLoose,
                Top3BlackBlackWin = pairs.Top3BlackBlackWin, Top3BlackBlackLoose = pairs.Top3BlackBlackLoose,
                Top3BlackRedWin = pairs.Top3BlackRedWin, Top3BlackRedLoose = pairs.Top3BlackRedLoose,
                Top3Referees = PsTopReferees(games),
                Top3RefereesGameWon = PsTopReferees(games.Where(x => x.Me.Win == true)),
                Top3RefereesGameLost = PsTopReferees(games.Where(x => x.Me.Win != true)),
            };
        };

        table["get_individual_player_full_roles_statistics"] = request =>
        {
            var q = request.Body<GetIndividualPlayerFullRolesStatisticsQuery>();
            var games = PsPlayerGames(q.PlayerId, new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, q.GamesStatusFilter));
            return new GetIndividualPlayerFullRolesStatisticsQueryResult
            {
                ObjectStatus = PendingQueryResult.PendingObjectStatus.Success,
                AllRoleStatistics = PsRoleStats(q.PlayerId, games, null),
                CitizenRoleStatistics = PsRoleStats(q.PlayerId, games, MafiaRolesEnum.Citizen),
                SheriffRoleStatistics = PsRoleStats(q.PlayerId, games, MafiaRolesEnum.Sheriff),
                MafiaRoleStatistics = PsRoleStats(q.PlayerId, games, MafiaRolesEnum.Mafia),
                DonRoleStatistics = PsRoleStats(q.PlayerId, games, MafiaRolesEnum.Don),
            };
        };

        table["tournament_get_statistics_for_player"] = request =>
        {
            var q = request.Body<GetTournamentStatisticsForPlayerQuery>();
            var games = PsPlayerGames(q.PlayerId, new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, q.GamesStatusFilter));
            return new GetTournamentStatisticsForPlayerQueryResult { TournamentsStatistics = PsTournamentStats(q.PlayerId, games) };
        };

        table["get_player_pairs_overview"] = request =>
        {
            var q = request.Body<GetPlayerPairsOverviewQuery>();
            return PsPairsOverview(q.MainPlayerId, new PsGameFilter(q.Organizations, q.From, q.To, q.Online, q.GamesStatuses), q.TopCount);
        };

        table["select_player_pair_statistics"] = request =>
        {
            var q = request.Body<SelectPlayerPairStatisticsQuery>();
            var rows = PsPairRows(q.PlayerId, PsPlayerGames(q.PlayerId, new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, q.GamesStatusFilter)))
                .Where(r => q.Player1Roles is not { Length: > 0 } || q.Player1Roles.Contains(r.MyRole))
                .Where(r => q.Player2Roles is not { Length: > 0 } || q.Player2Roles.Contains(r.OtherRole))
                .Where(r => q.SameTeam is null || r.Same == q.SameTeam);
            return new SelectPlayerPairStatisticsQueryResult { PlayersPairStatistics = PsTopPairs(rows, q.Win, q.Top, q.MinGamesPlayed) };
        };

        table["select_player_achievements"] = request =>
        {
            var q = request.Body<SelectPlayerAchievementsQuery>();
            var f = new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, null);
            var tournamentIds = PsPlayerGames(q.PlayerId, f).Select(x => x.Game.TournamentId).ToHashSet();
            var achievements = store.EloRows
                .Where(r => r.PlayerInfo.PlayerId == q.PlayerId && r.EloType == MafiaEloType.AllTimeV2 && r.Place is >= 1 and <= 10 && tournamentIds.Contains(r.Tournament.Id))
                .OrderByDescending(r => r.Tournament.Date)
                .Select(r => new TournamentAchievementDto
                {
                    Tournament = r.Tournament,
                    PlayerInfo = r.PlayerInfo,
                    Metric = r.Place switch { 1 => TournamentAchievementMetric.Winner, 2 => TournamentAchievementMetric.Second, 3 => TournamentAchievementMetric.Third, _ => TournamentAchievementMetric.Top10 },
                    MetricValue = r.Place,
                    TournamentPlace = r,
                }).ToList();
            return new PlayerAchievementsQueryResult { Achievements = achievements };
        };

        table["compare_players"] = request =>
        {
            var q = request.Body<ComparePlayersQuery>();
            return PsCompare(q.PlayerId1, q.PlayerId2, new PsGameFilter(q.OrganizationsFilter, q.DateFromFilter, q.DateToFilter, q.Online, q.GamesStatusFilter));
        };
    }

    /// <summary>Two players compared over the games the filter selects: the games they shared, by team.</summary>
    private PlayersComparisonResultDto PsCompare(int playerId1, int playerId2, PsGameFilter f)
    {
        var p1Games = PsPlayerGames(playerId1, f);
        var together = p1Games
            .Select(x => (x.Game, P1: x.Me, P2: x.Game.Players.FirstOrDefault(p => p.Player.PlayerId == playerId2)))
            .Where(x => x.P2 is not null).ToList();
        List<MafiaGameDto> Of(bool p1Red, bool p2Red) => together.Where(x => PsIsRed(x.P1.Role) == p1Red && PsIsRed(x.P2!.Role) == p2Red).Select(x => x.Game).ToList();
        double WinRate(bool p1Red, bool p2Red)
        {
            var games = together.Where(x => PsIsRed(x.P1.Role) == p1Red && PsIsRed(x.P2!.Role) == p2Red).ToList();
            return Math.Round(PsRate(games.Count(x => x.P1.Win == true), games.Count), 2);
        }

        int Lx(bool p1Red, bool p2Red, bool first) =>
            together.Count(x => PsIsRed(x.P1.Role) == p1Red && PsIsRed(x.P2!.Role) == p2Red && PsFirstBlood(first ? x.P1 : x.P2!));
        var redRed = Of(true, true).Count;
        var redBlack = Of(true, false).Count;
        var blackRed = Of(false, true).Count;
        return new PlayersComparisonResultDto
        {
            Player1 = store.MainInfo(playerId1),
            Player2 = store.MainInfo(playerId2),
            Player1Statistics = PsIndividualStats(playerId1, f),
            Player2Statistics = PsIndividualStats(playerId2, f),
            Player1Wins = together.Count(x => x.P1.Win == true),
            Player2Wins = together.Count(x => x.P2!.Win == true),
            GamesTogether = together.Select(x => x.Game).ToList(),
            GamesRedRed = Of(true, true),
            GamesBlackBlack = Of(false, false),
            GamesRedBlack = Of(true, false),
            GamesBlackRed = Of(false, true),
            WinRateRedRed = WinRate(true, true),
            WinRateBlackBlack = WinRate(false, false),
            WinRateRedBlack = WinRate(true, false),
            WinRateBlackRed = WinRate(false, true),
            Player1RedRedLX = Lx(true, true, true),
            Player1RedRedLXRate = Math.Round(PsRate(Lx(true, true, true), redRed), 2),
            Player2RedRedLX = Lx(true, true, false),
            Player2RedRedLXRate = Math.Round(PsRate(Lx(true, true, false), redRed), 2),
            Player1RedBlackLX = Lx(true, false, true),
            Player1RedBlackLXRate = Math.Round(PsRate(Lx(true, false, true), redBlack), 2),
            Player2BlackRedLX = Lx(false, true, false),
            Player2BlackRedLXRate = Math.Round(PsRate(Lx(false, true, false), blackRed), 2),
        };
    }
}
