// Part of the backend stand-in: the tournament list functions (grid, calendar, map, week), which
// filter and page the seeded tournaments.
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;

namespace CalnoLix.Api;

/// <summary>
/// The TournamentList area of the stand-in: the tournament lists (old grid, calendar, the
/// city/map page, the week calendar), a tournament by id, the years that have tournaments and the
/// admin's cancel switch. Every list filters and pages Store.Tournaments by the request's fields.
/// </summary>
public partial class Functions
{
    partial void AddTournamentListFunctions()
    {
        table["tournaments_select_all_filter"] = request =>
        {
            var filter = request.Body<SelectTournamentsFilterDto>();
            var tournaments = FilterListTournaments(filter).OrderByDescending(t => t.Date).ThenBy(t => t.Id).AsEnumerable();
            if (filter.Offset is > 0) tournaments = tournaments.Skip(filter.Offset.Value);
            if (filter.Count is > 0) tournaments = tournaments.Take(filter.Count.Value);
            var withParticipants = !filter.IgnoreFields.Contains(nameof(MafiaTournamentDto.Participants));
            var withUrl = !filter.IgnoreFields.Contains(nameof(MafiaTournamentDto.Url));
            return tournaments.Select(t => ListTournamentAnswer(t, withParticipants, withUrl)).ToList();
        };
        table["tournaments_select_count_filter"] = request =>
            FilterListTournaments(request.Body<SelectTournamentsFilterDto>()).Count();

        table["tournaments_get_by_id"] = request =>
        {
            var tournament = store.Tournament(request.Body<int>());
            return tournament is null ? Results.NotFound() : ListTournamentAnswer(tournament, true, true);
        };

        table["tournaments_select_years"] = _ =>
            store.Tournaments.Where(t => t.Date != null).Select(t => t.Date!.Value.Year).Distinct().OrderBy(y => y).ToList();

        table["tournaments_set_canceled_by_id"] = request =>
        {
            var change = request.Body<MafiaTournamentDto>();
            var tournament = store.Tournament(change.Id);
            if (tournament is null) return Results.NotFound();
            tournament.Canceled = change.Canceled;
            tournament.HardCanceled = change.HardCanceled;
            return Results.Ok();
        };

        table["select_actual_week_tournaments"] = request =>
        {
            var query = request.Body<SelectActualWeekTournamentsQuery>();
            var from = query.DateFrom.Date;
            var to = query.DateTo.Date.AddDays(1);
            return store.Tournaments
                .Where(t => t.Date != null && t.Date < to && (t.DateEnd ?? t.Date) >= from)
                .Where(t => !query.OnlyTournamentsWithCoords || HasRealCity(t.CityCode))
                .OrderBy(t => t.Date).ThenBy(t => t.Id)
                .Select(t => ListTournamentAnswer(t, true, true))
                .ToList();
        };

        table["select_city_tournaments"] = request =>
        {
            var q = request.Body<SelectCityTournamentsQuery>();
            var tournaments = FilterCityTournaments(q.Organizations, q.Regions, q.SearchText, q.DateFrom, q.DateTo,
                    q.MilstoneCountStart, q.MilstoneCountEnd, q.IsOverTime, q.Years, q.HasVideo)
                .Where(t => q.Cities is not { Length: > 0 } cities || (t.CityCode is { } c && cities.Contains(c)));
            tournaments = q.IsOverTime == false
                ? tournaments.OrderBy(t => t.Date).ThenBy(t => t.Id)
                : tournaments.OrderByDescending(t => t.Date).ThenBy(t => t.Id);
            if (q.Skip is > 0) tournaments = tournaments.Skip(q.Skip.Value);
            if (q.Take is > 0) tournaments = tournaments.Take(q.Take.Value);
            return tournaments.Select(t => ListTournamentAnswer(t, false, true)).ToList();
        };
        table["select_city_tournaments_count"] = request =>
        {
            var q = request.Body<SelectCityTournamentsCountQuery>();
            return FilterCityTournaments(q.Organizations, q.Regions, q.SearchText, q.DateFrom, q.DateTo,
                q.MilstoneCountStart, q.MilstoneCountEnd, q.IsOverTime, q.Years, q.HasVideo).Count();
        };
        table["select_tournament_city_aggregates"] = request =>
        {
            var q = request.Body<SelectTournamentCityAggregatesQuery>();
            var tournaments = FilterCityTournaments(q.Organizations, q.Regions, q.SearchText, q.DateFrom, q.DateTo,
                q.MilstoneCountStart, q.MilstoneCountEnd, q.IsOverTime, q.Years, q.HasVideo).ToList();
            var aggregates = tournaments
                .GroupBy(t => IsOnlineTournament(t) ? Cities.Online : t.CityCode ?? Cities.None)
                .Select(g => new TournamentCityAggregateDto
                {
                    CityCode = g.Key,
                    CityName = CitiesLibrary.GetCityName(g.Key),
                    IsOnline = g.Key == Cities.Online,
                    TournamentCount = g.Count(),
                    OrgBreakdown = g.GroupBy(t => (int)t.Org).ToDictionary(o => o.Key, o => o.Count())
                })
                .OrderByDescending(a => a.TournamentCount).ThenBy(a => a.CityName)
                .ToList();
            return new SelectTournamentCityAggregatesQueryResult { Aggregates = aggregates };
        };
    }

    private static bool IsOnlineTournament(MafiaTournamentDto t) =>
        t.Offline == false || t.CityCode is Cities.Online or Cities.OnlineWorld;

    private static bool HasRealCity(Cities? city) => city is { } c && (int)c >= 100;

    private static Regions TournamentRegion(MafiaTournamentDto t) =>
        IsOnlineTournament(t) ? Regions.Online : RegionsLibrary.GetRegion(t.CityCode ?? Cities.None);

    /// <summary>
    /// Null or empty region lists don't restrict; Offline stands for every offline tournament.
    /// </summary>
    private static bool TournamentMatchesRegions(MafiaTournamentDto t, Regions[]? regions) =>
        regions is not { Length: > 0 }
        || regions.Contains(TournamentRegion(t))
        || (regions.Contains(Regions.Offline) && !IsOnlineTournament(t));

    private bool TournamentHasVideo(MafiaTournamentDto t) =>
        store.Games.Any(g => g.TournamentId == t.Id && (g.GameVideoId != null || !string.IsNullOrEmpty(g.Url)));

    private static bool TournamentNameMatches(MafiaTournamentDto t, string? text) =>
        string.IsNullOrWhiteSpace(text)
        || t.Name.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase)
        || (t.CityCode is { } c && CitiesLibrary.GetCityName(c).Contains(text.Trim(), StringComparison.OrdinalIgnoreCase));

    private IEnumerable<MafiaTournamentDto> FilterListTournaments(SelectTournamentsFilterDto f)
    {
        var now = DateTime.Now;
        IEnumerable<MafiaTournamentDto> tournaments = store.Tournaments;
        if (!string.IsNullOrWhiteSpace(f.NameFilter)) tournaments = tournaments.Where(t => TournamentNameMatches(t, f.NameFilter));
        if (f.PlaylistAssigned is { } playlist) tournaments = tournaments.Where(t => TournamentHasVideo(t) == playlist);
        if (f.Past is { } past) tournaments = tournaments.Where(t => (t.Date != null && t.Date <= now) == past);
        if (f.Years is { Length: > 0 } years) tournaments = tournaments.Where(t => t.Date is { } d && years.Contains(d.Year));
        if (f.Organizations is { Length: > 0 } orgs) tournaments = tournaments.Where(t => orgs.Contains(t.Org));
        tournaments = tournaments.Where(t => TournamentMatchesRegions(t, f.Regions));
        if (f.Cities is { Length: > 0 } cities) tournaments = tournaments.Where(t => t.CityCode is { } c && cities.Contains(c));
        if (f.MembersCountFrom is { } min) tournaments = tournaments.Where(t => t.MembersCount >= min);
        if (f.MembersCountTo is { } max) tournaments = tournaments.Where(t => t.MembersCount <= max);
        if (f.ParticipantPlayerId is { } playerId) tournaments = tournaments.Where(t => ListTournamentPlayerIds(t.Id).Contains(playerId));
        return tournaments;
    }

    private IEnumerable<MafiaTournamentDto> FilterCityTournaments(MafiaOrganizations[]? orgs, Regions[]? regions,
        string? search, DateTime? from, DateTime? to, int? minMembers, int? maxMembers, bool? isOverTime, int[]? years,
        bool? hasVideo)
    {
        var today = DateTime.Today;
        IEnumerable<MafiaTournamentDto> tournaments = store.Tournaments.Where(t => t.Date != null);
        if (orgs is { Length: > 0 }) tournaments = tournaments.Where(t => orgs.Contains(t.Org));
        tournaments = tournaments.Where(t => TournamentMatchesRegions(t, regions));
        if (!string.IsNullOrWhiteSpace(search)) tournaments = tournaments.Where(t => TournamentNameMatches(t, search));
        if (from is { } f) tournaments = tournaments.Where(t => (t.DateEnd ?? t.Date)!.Value.Date >= f.Date);
        if (to is { } e) tournaments = tournaments.Where(t => t.Date!.Value.Date <= e.Date);
        if (minMembers is { } min) tournaments = tournaments.Where(t => t.MembersCount >= min);
        if (maxMembers is { } max) tournaments = tournaments.Where(t => t.MembersCount <= max);
        if (isOverTime is { } over) tournaments = tournaments.Where(t => ((t.DateEnd ?? t.Date)!.Value.Date < today) == over);
        if (years is { Length: > 0 }) tournaments = tournaments.Where(t => years.Contains(t.Date!.Value.Year));
        if (hasVideo is { } video) tournaments = tournaments.Where(t => TournamentHasVideo(t) == video);
        return tournaments;
    }

    /// <summary>
    /// Players of a tournament: those seated in its games, else those registered for it.
    /// </summary>
    private List<int> ListTournamentPlayerIds(int tournamentId)
    {
        var seated = store.Games.Where(g => g.TournamentId == tournamentId)
            .SelectMany(g => g.Players).Select(p => p.Player.PlayerId).Distinct().ToList();
        if (seated.Count > 0) return seated;
        return store.TournamentRegistrations.TryGetValue(tournamentId, out var registered) ? registered.Select(store.PlayerOfAccount).Distinct().ToList() : [];
    }

    /// <summary>
    /// A copy of the stored tournament, so answers never share objects with the store.
    /// </summary>
    private MafiaTournamentDto ListTournamentAnswer(MafiaTournamentDto t, bool withParticipants, bool withUrl) =>
        new(t.Id, t.Name, t.Date, t.Org, t.DateEnd)
        {
            Url = withUrl ? t.Url : null,
            CityCode = t.CityCode,
            Price = t.Price,
            PriceCurrencyCode = t.PriceCurrencyCode,
            TournamentType = t.TournamentType,
            MembersCount = t.MembersCount,
            Participants = withParticipants ? ListTournamentPlayerIds(t.Id).Select(store.MainInfo).ToList() : new(),
            Offline = t.Offline,
            Canceled = t.Canceled,
            HardCanceled = t.HardCanceled,
            MatchQuality = t.MatchQuality,
            Status = t.Status
        };
}
