using System.Text.Json;
using System.Text.Json.Serialization;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Serialization;

namespace CalnoLix.Models.Queries.CustomTopRatings;

/// <summary>
/// A custom TOP rating: a template plus its period, limits and filters. The server builds it in
/// the background; the viewer page carries it in the URL as JSON (see Serialize/Parse).
/// </summary>
public class CustomTopRatingQuery : PendingQuery
{
    public CustomTopRatingTemplate Template { get; set; }

    public DateTime DateFrom { get; set; }

    public DateTime DateTo { get; set; }

    public int TopN { get; set; } = 20;

    /// <summary>Minimum games (or tournaments, see the template) to enter the rating.</summary>
    public int MinGames { get; set; }

    /// <summary>Empty means every organization.</summary>
    public MafiaOrganizations[] Organizations { get; set; } = [];

    /// <summary>Null counts online and offline games, true only online, false only offline.</summary>
    public bool? Online { get; set; }

    public GamesStatus[] GamesStatuses { get; set; } = [];

    /// <summary>Roles (cards) the rating is limited to; only for templates with a role filter.</summary>
    public MafiaRolesEnum[] TournamentRoles { get; set; } = [];

    public CustomTopRatingTournamentCardResultFilter? TournamentCardResultFilter { get; set; }

    /// <summary>Rank pairs of players by their games together instead of single players.</summary>
    public bool ByPairs { get; set; }

    /// <summary>Who created the rating; set by the server.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? AuthorUserEmail { get; set; }

    /// <summary>
    /// The canonical form, so that equivalent queries serialize alike: whole-day dates in order,
    /// an allowed TOP size, a minimum no lower than the template allows, sorted distinct filters,
    /// and only the filters the template supports.
    /// </summary>
    public CustomTopRatingQuery Normalize()
    {
        var definition = CustomTopRatingCatalog.SelectDefinition(Template);
        var byPairs = ByPairs && CustomTopRatingCatalog.SupportsByPairs(definition.Template);

        var dateFrom = DateFrom.Date;
        var dateTo = DateTo.Date;
        if (dateFrom > dateTo)
        {
            (dateFrom, dateTo) = (dateTo, dateFrom);
        }

        var supportedOrganizations = CustomTopRatingCatalog.SelectSupportedOrganizations().ToList();
        var organizations = Organizations
            .Where(supportedOrganizations.Contains)
            .Distinct()
            .OrderBy(organization => organization)
            .ToList();
        if (definition.RequiresSingleOrganization)
        {
            organizations = [organizations.Count > 0 ? organizations[0] : supportedOrganizations[0]];
        }

        var supportedRoles = CustomTopRatingCatalog.SelectSupportedTournamentRoles(definition.Template).ToList();
        var roles = TournamentRoles
            .Where(supportedRoles.Contains)
            .Distinct()
            .OrderBy(role => role)
            .ToList();
        if (roles.Count == 0)
        {
            roles = supportedRoles;
        }

        return new CustomTopRatingQuery
        {
            Template = definition.Template,
            DateFrom = dateFrom,
            DateTo = dateTo,
            TopN = CustomTopRatingCatalog.ToAllowedTopCount(TopN),
            MinGames = Math.Max(MinGames, CustomTopRatingCatalog.GetGamesLimitMinAllowed(definition, byPairs)),
            Organizations = organizations.ToArray(),
            Online = Online,
            GamesStatuses = GamesStatuses.Distinct().OrderBy(status => status).ToArray(),
            TournamentRoles = roles.ToArray(),
            TournamentCardResultFilter = definition.SupportsTournamentCardResultFilter
                ? TournamentCardResultFilter ?? CustomTopRatingTournamentCardResultFilter.WinsOnSelectedCards
                : null,
            ByPairs = byPairs,
            AuthorUserEmail = AuthorUserEmail
        };
    }

    public CustomTopRatingQuery Copy() => new()
    {
        Template = Template,
        DateFrom = DateFrom,
        DateTo = DateTo,
        TopN = TopN,
        MinGames = MinGames,
        Organizations = Organizations.ToArray(),
        Online = Online,
        GamesStatuses = GamesStatuses.ToArray(),
        TournamentRoles = TournamentRoles.ToArray(),
        TournamentCardResultFilter = TournamentCardResultFilter,
        ByPairs = ByPairs,
        AuthorUserEmail = AuthorUserEmail
    };

    /// <summary>E.g. "ТОП-20 по винрейту за красных".</summary>
    public string BuildTitle() => $"ТОП-{TopN} по {CustomTopRatingCatalog.BuildTemplateTitle(this)}";

    /// <summary>E.g. "01.01.2025 - 31.12.2025, Мин. игр: 30".</summary>
    public string BuildSummary() =>
        $"{DateFrom:dd.MM.yyyy} - {DateTo:dd.MM.yyyy}, {CustomTopRatingCatalog.BuildGamesLimitChipTitle(this)}";

    public string Serialize() => JsonSerializationOptions.Serialize(this);

    /// <summary>Reads a query written by Serialize; null when the text is empty or unreadable.</summary>
    public static CustomTopRatingQuery? Parse(string? serialized)
    {
        if (string.IsNullOrWhiteSpace(serialized))
        {
            return null;
        }

        try
        {
            var query = JsonSerializer.Deserialize<CustomTopRatingQuery>(serialized, JsonSerializationOptions.CaseInsensitive);
            return query is not null && Enum.IsDefined(query.Template) ? query : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
