// Part of the backend stand-in: the custom TOP rating functions, built from the seeded games.
using System.Globalization;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.CustomTopRatings;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Models.QueryResults;
using static CalnoLix.Models.QueryResults.PendingQueryResult;

namespace CalnoLix.Api;

/// <summary>
/// Custom TOP ratings (part of the Rating area): the viewer's pending query is "built" over two
/// polls and then counted from the seeded games; MMR templates need premium, which nobody has
/// (admins may build them, but the seed holds no MMR, so they come out empty).
/// </summary>
public partial class Functions
{
    private const int CustomTopRatingBuildPolls = 2;

    private void AddCustomTopRatingFunctions()
    {
        table["get_custom_top_rating"] = request =>
        {
            var query = request.Body<CustomTopRatingQuery>().Normalize();
            var definition = CustomTopRatingCatalog.SelectDefinition(query.Template);
            if (definition.Category == CustomTopRatingCategory.Mmr && !CtrMayUsePremium(request.Email))
            {
                return new CustomTopRatingQueryResult
                {
                    ObjectStatus = PendingObjectStatus.PremiumRequired,
                    Query = query,
                    Message = "Рейтинги по MMR доступны только с премиум-подпиской."
                };
            }

            var entry = FindCustomTopRating(query);
            if (entry is null)
            {
                query.AuthorUserEmail = request.Email;
                entry = new Store.CustomTopRatingEntry
                {
                    Query = query,
                    CreatedAtUtc = DateTime.UtcNow,
                    PendingPolls = CustomTopRatingBuildPolls
                };
                store.CustomTopRatings.Add(entry);
            }

            if (entry.PendingPolls > 0)
            {
                var status = entry.PendingPolls == CustomTopRatingBuildPolls ? PendingObjectStatus.Pending : PendingObjectStatus.InProgress;
                entry.PendingPolls--;
                return new CustomTopRatingQueryResult { ObjectStatus = status, Query = entry.Query };
            }

            entry.TimesUsed++;
            return BuildCustomTopRating(entry);
        };

        table["select_custom_top_ratings"] = _ => new SelectCustomTopRatingsQueryResult
        {
            Items = store.CustomTopRatings
                .OrderByDescending(e => e.CreatedAtUtc)
                .Select(e => new CustomTopRatingListItemDto
                {
                    Category = CustomTopRatingCatalog.SelectDefinition(e.Query.Template).Category,
                    Query = e.Query,
                    Title = e.Query.BuildTitle(),
                    Summary = e.Query.BuildSummary(),
                    TimesUsed = e.TimesUsed,
                    CreatedAtUtc = e.CreatedAtUtc
                })
                .ToList()
        };

        table["edit_custom_top_rating"] = request =>
        {
            var command = request.Body<EditCustomTopRatingCommand>();
            var entry = FindCustomTopRating(command.SourceQuery);
            if (entry is null || !CtrMayChange(entry, request.Email))
            {
                return false;
            }

            var edited = command.EditedQuery.Normalize();
            edited.AuthorUserEmail = entry.Query.AuthorUserEmail;
            var same = FindCustomTopRating(edited);
            if (same is not null && same != entry)
            {
                store.CustomTopRatings.Remove(entry);
                return true;
            }

            entry.Query = edited;
            entry.PendingPolls = CustomTopRatingBuildPolls;
            return true;
        };

        table["delete_custom_top_rating_cache"] = request =>
        {
            var command = request.Body<DeleteCustomTopRatingCacheCommand>();
            var entry = FindCustomTopRating(command.Query);
            return entry is not null && CtrMayChange(entry, request.Email) && store.CustomTopRatings.Remove(entry);
        };
    }

    /// <summary>Equal ratings are those whose normal forms match, whoever wrote them.</summary>
    private static string CustomTopRatingKey(CustomTopRatingQuery query)
    {
        var normal = query.Normalize();
        normal.AuthorUserEmail = null;
        return normal.Serialize();
    }

    private Store.CustomTopRatingEntry? FindCustomTopRating(CustomTopRatingQuery query)
    {
        var key = CustomTopRatingKey(query);
        return store.CustomTopRatings.FirstOrDefault(e => CustomTopRatingKey(e.Query) == key);
    }

    private UserDto? RatingUserByEmail(string? email) =>
        string.IsNullOrWhiteSpace(email) ? null : store.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

    private bool CtrMayUsePremium(string? email) =>
        RatingUserByEmail(email)?.Role is UserRoles.Admin or UserRoles.SuperAdmin or UserRoles.PremiumAccess;

    private bool CtrMayChange(Store.CustomTopRatingEntry entry, string? email) =>
        !string.IsNullOrWhiteSpace(email)
        && (string.Equals(entry.Query.AuthorUserEmail, email, StringComparison.OrdinalIgnoreCase)
            || RatingUserByEmail(email)?.Role is UserRoles.Admin or UserRoles.SuperAdmin);

    private sealed record CtrPlayed(MafiaGameDto Game, MafiaPlayerInGameDto Player);

    private sealed record CtrTally(MafiaPlayerInfoDto Player, MafiaPlayerInfoDto? Partner, int Games, int Wins, double AddPoints,
        double Points, MafiaTournamentDto? Tournament, int? TournamentPlace, int FirstPlaces);

    private static bool CtrIsRed(MafiaRolesEnum role) => role is MafiaRolesEnum.Citizen or MafiaRolesEnum.Sheriff;

    /// <summary>The finished rating of an entry, counted from the games its query selects.</summary>
    private CustomTopRatingQueryResult BuildCustomTopRating(Store.CustomTopRatingEntry entry)
    {
        var query = entry.Query;
        var definition = CustomTopRatingCatalog.SelectDefinition(query.Template);
        var metrics = CustomTopRatingCatalog.SelectResultMetrics(definition, query.ByPairs).ToList();
        List<CtrTally> tallies = definition.Category == CustomTopRatingCategory.Mmr ? [] : CtrCount(query, definition);
        var ordered = CtrOrder(tallies, metrics[0]).Take(query.TopN).ToList();

        return new CustomTopRatingQueryResult
        {
            ObjectStatus = PendingObjectStatus.Success,
            Query = query,
            Title = query.BuildTitle(),
            Summary = query.BuildSummary(),
            AuthorUserEmail = query.AuthorUserEmail,
            TimesUsed = entry.TimesUsed,
            Columns = metrics.Select(m => new CustomTopRatingColumnDto { Key = m.ToString(), Label = CustomTopRatingCatalog.GetMetricLabel(query, m) }).ToList(),
            Rows = ordered.Select((t, i) => new CustomTopRatingRowDto
            {
                Place = i + 1,
                Player = t.Player,
                Partner = t.Partner,
                RelevantGames = t.Games,
                TournamentId = t.Tournament?.Id,
                TournamentName = t.Tournament?.Name,
                TournamentDate = t.Tournament?.Date,
                TournamentPlace = t.TournamentPlace,
                Metrics = metrics.Select(m => new CustomTopRatingMetricValueDto { Key = m.ToString(), DisplayValue = CtrDisplay(t, m) }).ToList()
            }).ToList()
        };
    }

    private List<CtrTally> CtrCount(CustomTopRatingQuery query, CustomTopRatingTemplateDefinition definition)
    {
        var from = query.DateFrom.Date;
        var to = query.DateTo.Date.AddDays(1);
        var roles = query.TournamentRoles.Length > 0 && definition.SupportsTournamentRoleFilter
            ? query.TournamentRoles
            : Enum.GetValues<MafiaRolesEnum>().Distinct().ToArray();
        var onlyWon = query.GamesStatuses.Contains(GamesStatus.Won) && !query.GamesStatuses.Contains(GamesStatus.Lost);
        var onlyLost = query.GamesStatuses.Contains(GamesStatus.Lost) && !query.GamesStatuses.Contains(GamesStatus.Won);

        var played = store.Games
            .Where(g => g.Date >= from && g.Date < to)
            .Where(g => query.Organizations.Length == 0 || query.Organizations.Contains(g.Organization))
            .Where(g => query.Online is null || (store.Tournament(g.TournamentId)?.Offline == false) == query.Online)
            .SelectMany(g => g.Players.Select(p => new CtrPlayed(g, p)))
            .Where(x => roles.Contains(x.Player.Role))
            .Where(x => !onlyWon || x.Player.Win == true)
            .Where(x => !onlyLost || x.Player.Win != true)
            .ToList();

        static double CtrAddOf(MafiaPlayerInGameDto p) => p.TotalAddPoints;

        if (query.ByPairs)
        {
            return played
                .GroupBy(x => x.Game.Id)
                .SelectMany(g => g.SelectMany(a => g
                    .Where(b => a.Player.Player.PlayerId < b.Player.Player.PlayerId && CtrIsRed(a.Player.Role) == CtrIsRed(b.Player.Role))
                    .Select(b => (a, b))))
                .GroupBy(pair => (pair.a.Player.Player.PlayerId, Partner: pair.b.Player.Player.PlayerId))
                .Select(g => new CtrTally(store.MainInfo(g.Key.PlayerId), store.MainInfo(g.Key.Partner), g.Count(),
                    g.Count(pair => pair.a.Player.Win == true), g.Sum(pair => CtrAddOf(pair.a.Player) + CtrAddOf(pair.b.Player)), 0, null, null, 0))
                .Where(t => t.Games >= query.MinGames)
                .ToList();
        }

        switch (query.Template)
        {
            case CustomTopRatingTemplate.TournamentBestResults:
            case CustomTopRatingTemplate.TournamentCardResults:
                var countLosses = query.TournamentCardResultFilter == CustomTopRatingTournamentCardResultFilter.LossesOnSelectedCards;
                return played
                    .GroupBy(x => (x.Player.Player.PlayerId, x.Game.TournamentId))
                    .Select(g => new CtrTally(store.MainInfo(g.Key.PlayerId), null, g.Count(),
                        g.Count(x => countLosses ? x.Player.Win != true : x.Player.Win == true),
                        g.Sum(x => CtrAddOf(x.Player)),
                        g.Sum(x => x.Player.BasePoints.GetValueOrDefault() + CtrAddOf(x.Player)),
                        store.Tournament(g.Key.TournamentId),
                        CtrPlaceAt(g.Key.PlayerId, g.Key.TournamentId), 0))
                    .Where(t => t.Games >= query.MinGames)
                    .ToList();
            case CustomTopRatingTemplate.TournamentFirstPlaces:
                return played
                    .GroupBy(x => x.Player.Player.PlayerId)
                    .Select(g =>
                    {
                        var tournaments = g.Select(x => x.Game.TournamentId).Distinct().ToList();
                        return new CtrTally(store.MainInfo(g.Key), null, tournaments.Count, g.Count(x => x.Player.Win == true), 0, 0, null, null,
                            tournaments.Count(t => CtrPlaceAt(g.Key, t) == 1));
                    })
                    .Where(t => t.Games >= query.MinGames)
                    .ToList();
            default:
                return played
                    .GroupBy(x => x.Player.Player.PlayerId)
                    .Select(g => new CtrTally(store.MainInfo(g.Key), null, g.Count(), g.Count(x => x.Player.Win == true),
                        g.Sum(x => CtrAddOf(x.Player)), 0, null, null, 0))
                    .Where(t => t.Games >= query.MinGames)
                    .ToList();
        }
    }

    /// <summary>The player's place at the tournament, as the main Elo table records it.</summary>
    private int? CtrPlaceAt(int playerId, int tournamentId) =>
        store.EloRows.FirstOrDefault(r => r.EloType == MafiaEloType.Default && r.PlayerInfo.PlayerId == playerId && r.Tournament.Id == tournamentId)?.Place;

    private static double CtrValue(CtrTally t, CustomTopRatingMetric metric) => metric switch
    {
        CustomTopRatingMetric.WinRate => t.Games == 0 ? 0 : (double)t.Wins / t.Games,
        CustomTopRatingMetric.Wins or CustomTopRatingMetric.CardResults => t.Wins,
        CustomTopRatingMetric.AverageAddPoints => t.Games == 0 ? 0 : t.AddPoints / t.Games,
        CustomTopRatingMetric.AddPointsSum => t.AddPoints,
        CustomTopRatingMetric.TournamentPoints => t.Points,
        CustomTopRatingMetric.FirstPlaces => t.FirstPlaces,
        CustomTopRatingMetric.TournamentsCount or CustomTopRatingMetric.GamesCount => t.Games,
        _ => 0
    };

    private static IEnumerable<CtrTally> CtrOrder(List<CtrTally> tallies, CustomTopRatingMetric first) =>
        tallies.OrderByDescending(t => CtrValue(t, first)).ThenByDescending(t => t.Games).ThenBy(t => t.Player.Name, StringComparer.Ordinal);

    private static string CtrDisplay(CtrTally t, CustomTopRatingMetric metric) => metric switch
    {
        CustomTopRatingMetric.WinRate => (CtrValue(t, metric) * 100).ToString("F1", CultureInfo.InvariantCulture) + "%",
        CustomTopRatingMetric.AverageAddPoints or CustomTopRatingMetric.AddPointsSum or CustomTopRatingMetric.TournamentPoints
            => CtrValue(t, metric).ToString("F2", CultureInfo.InvariantCulture),
        _ => CtrValue(t, metric).ToString("F0", CultureInfo.InvariantCulture)
    };
}
