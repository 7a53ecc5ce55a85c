/*
 * Holds a fixed table of twelve TOP rating templates and turns a template, or a
 * CustomTopRatingQuery, into the Russian labels, minimums and filter options the pages show.
 * Nearly every method looks up its template through SelectDefinition, so one entry in Definitions
 * decides that template's category, kind of minimum, pair support, role filters and result
 * columns. Labels and limits also depend on whether a query ranks pairs: pair minimums are halved
 * and pair games are counted as joint games. All data sits in static fields that are set once, in
 * declaration order, so DefinitionsByTemplate must stay after Definitions.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries.CustomTopRatings;

namespace CalnoLix.Models;

/// <summary>
/// The custom TOP rating templates and the labels, limits and filter options that go with them.
/// </summary>
public static class CustomTopRatingCatalog
{
    /// <summary>
    /// TOP sizes a query may use; ToAllowedTopCount snaps any other size to the nearest of these,
    /// taking the smaller on a tie, so 15 becomes 10 and 75 becomes 50.
    /// </summary>
    private static readonly int[] AllowedTopCounts = [10, 20, 30, 50, 100];

    /// <summary>
    /// The seven organizations that SelectSupportedOrganizations offers, a fixed subset rather than
    /// every MafiaOrganizations value.
    /// </summary>
    private static readonly MafiaOrganizations[] SupportedOrganizations =
    [
        MafiaOrganizations.iMafia,
        MafiaOrganizations.FIIM,
        MafiaOrganizations.EmotionGames,
        MafiaOrganizations.MafGame,
        MafiaOrganizations.CLM,
        MafiaOrganizations.AML,
        MafiaOrganizations.MafamClub
    ];

    /// <summary>
    /// Role sets that SelectSupportedTournamentRoles picks from by category: Red gets citizen and
    /// sheriff, Black gets mafia and don, and any other category with a role filter gets all four.
    /// </summary>
    private static readonly MafiaRolesEnum[] RedRoles = [MafiaRolesEnum.Citizen, MafiaRolesEnum.Sheriff];
    private static readonly MafiaRolesEnum[] BlackRoles = [MafiaRolesEnum.Mafia, MafiaRolesEnum.Don];
    private static readonly MafiaRolesEnum[] AllRoles =
        [MafiaRolesEnum.Citizen, MafiaRolesEnum.Sheriff, MafiaRolesEnum.Mafia, MafiaRolesEnum.Don];

    /// <summary>
    /// One entry per template, with the templates of each category declared next to each other.
    /// Metrics order is the order SelectResultMetrics returns. Entries that leave GamesLimitKind
    /// unset count plain Games, the enum's first value. Definitions[0] (HostMmrGained) is the
    /// fallback for an unknown template, and a repeated template would make building
    /// DefinitionsByTemplate throw.
    /// </summary>
    private static readonly IReadOnlyList<CustomTopRatingTemplateDefinition> Definitions =
    [
        new()
        {
            // The host MMR templates require a single organization and neither supports pairs nor
            // a role filter.
            Template = CustomTopRatingTemplate.HostMmrGained,
            Category = CustomTopRatingCategory.Mmr,
            Title = "Набранный MMR",
            RatingTitle = "набранному MMR",
            DefaultMinGames = 20,
            MinAllowedGames = 10,
            RequiresSingleOrganization = true,
            Metrics = [CustomTopRatingMetric.MmrGained, CustomTopRatingMetric.MmrPerGame]
        },
        new()
        {
            Template = CustomTopRatingTemplate.HostMmrPerGame,
            Category = CustomTopRatingCategory.Mmr,
            Title = "MMR за игру",
            RatingTitle = "MMR за игру",
            DefaultMinGames = 30,
            MinAllowedGames = 20,
            RequiresSingleOrganization = true,
            Metrics = [CustomTopRatingMetric.MmrPerGame, CustomTopRatingMetric.MmrGained]
        },
        new()
        {
            Template = CustomTopRatingTemplate.RedWinRate,
            Category = CustomTopRatingCategory.Red,
            Title = "Винрейт за красных",
            RatingTitle = "винрейту за красных",
            DefaultMinGames = 30,
            MinAllowedGames = 10,
            SupportsTournamentRoleFilter = true,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.WinRate, CustomTopRatingMetric.Wins]
        },
        new()
        {
            Template = CustomTopRatingTemplate.RedAverageAddPoints,
            Category = CustomTopRatingCategory.Red,
            Title = "Средний доп за красных",
            RatingTitle = "среднему допу за красных",
            DefaultMinGames = 30,
            MinAllowedGames = 10,
            SupportsTournamentRoleFilter = true,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.AverageAddPoints, CustomTopRatingMetric.AddPointsSum]
        },
        new()
        {
            Template = CustomTopRatingTemplate.BlackWinRate,
            Category = CustomTopRatingCategory.Black,
            Title = "Винрейт за чёрных",
            RatingTitle = "винрейту за чёрных",
            DefaultMinGames = 20,
            MinAllowedGames = 10,
            SupportsTournamentRoleFilter = true,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.WinRate, CustomTopRatingMetric.Wins]
        },
        new()
        {
            Template = CustomTopRatingTemplate.BlackAverageAddPoints,
            Category = CustomTopRatingCategory.Black,
            Title = "Средний доп за чёрных",
            RatingTitle = "среднему допу за чёрных",
            DefaultMinGames = 20,
            MinAllowedGames = 10,
            SupportsTournamentRoleFilter = true,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.AverageAddPoints, CustomTopRatingMetric.AddPointsSum]
        },
        new()
        {
            Template = CustomTopRatingTemplate.TournamentBestResults,
            Category = CustomTopRatingCategory.Tournament,
            Title = "Лучший результат на турнире",
            RatingTitle = "лучшему результату на турнире",
            DefaultMinGames = 8,
            MinAllowedGames = 5,
            GamesLimitKind = CustomTopRatingGamesLimitKind.GamesInTournament,
            Metrics = [CustomTopRatingMetric.TournamentPoints]
        },
        new()
        {
            Template = CustomTopRatingTemplate.TournamentFirstPlaces,
            Category = CustomTopRatingCategory.Tournament,
            Title = "Победы в турнирах",
            RatingTitle = "победам в турнирах",
            DefaultMinGames = 3,
            MinAllowedGames = 1,
            GamesLimitKind = CustomTopRatingGamesLimitKind.Tournaments,
            Metrics = [CustomTopRatingMetric.FirstPlaces, CustomTopRatingMetric.TournamentsCount]
        },
        new()
        {
            Template = CustomTopRatingTemplate.TournamentCardResults,
            Category = CustomTopRatingCategory.TournamentCards,
            Title = "Результат на картах за турнир",
            RatingTitle = "результату на выбранных картах за турнир",
            DefaultMinGames = 5,
            MinAllowedGames = 3,
            SupportsTournamentRoleFilter = true,
            SupportsTournamentCardResultFilter = true,
            GamesLimitKind = CustomTopRatingGamesLimitKind.GamesInTournament,
            Metrics = [CustomTopRatingMetric.CardResults]
        },
        new()
        {
            Template = CustomTopRatingTemplate.WinRate,
            Category = CustomTopRatingCategory.Universal,
            Title = "Общий винрейт",
            RatingTitle = "общему винрейту",
            DefaultMinGames = 50,
            MinAllowedGames = 20,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.WinRate, CustomTopRatingMetric.Wins]
        },
        new()
        {
            Template = CustomTopRatingTemplate.AverageAddPoints,
            Category = CustomTopRatingCategory.Universal,
            Title = "Средний доп",
            RatingTitle = "среднему допу",
            DefaultMinGames = 50,
            MinAllowedGames = 20,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.AverageAddPoints, CustomTopRatingMetric.AddPointsSum]
        },
        new()
        {
            Template = CustomTopRatingTemplate.GamesPlayed,
            Category = CustomTopRatingCategory.Universal,
            Title = "Количество игр",
            RatingTitle = "количеству игр",
            DefaultMinGames = 1,
            MinAllowedGames = 1,
            SupportsByPairs = true,
            Metrics = [CustomTopRatingMetric.GamesCount, CustomTopRatingMetric.WinRate]
        }
    ];

    /// <summary>
    /// Built from Definitions during type initialization, so it must stay declared after
    /// Definitions or it would read a null list.
    /// </summary>
    private static readonly Dictionary<CustomTopRatingTemplate, CustomTopRatingTemplateDefinition> DefinitionsByTemplate =
        Definitions.ToDictionary(definition => definition.Template);

    /// <summary>
    /// Returns the shared list itself in declaration order, which keeps the templates of one
    /// category together.
    /// </summary>
    public static IReadOnlyList<CustomTopRatingTemplateDefinition> SelectDefinitions() => Definitions;

    /// <summary>An unknown template falls back to the first definition.</summary>
    public static CustomTopRatingTemplateDefinition SelectDefinition(CustomTopRatingTemplate template) =>
        DefinitionsByTemplate.TryGetValue(template, out var definition) ? definition : Definitions[0];

    public static IEnumerable<MafiaOrganizations> SelectSupportedOrganizations() => SupportedOrganizations;

    /// <summary>
    /// Distinct drops repeats, because Enum.GetValues yields one entry per declared name and two
    /// names may share one value.
    /// </summary>
    public static IEnumerable<GamesStatus> SelectSupportedStatuses() => Enum.GetValues<GamesStatus>().Distinct();

    public static IEnumerable<int> SelectAllowedTopCounts() => AllowedTopCounts;

    /// <summary>Roles offered by the role (card) filter of a template; none if it has no such filter.</summary>
    public static IEnumerable<MafiaRolesEnum> SelectSupportedTournamentRoles(CustomTopRatingTemplate template)
    {
        // An unknown template resolves to HostMmrGained here, which has no role filter, so it
        // yields no roles.
        var definition = SelectDefinition(template);
        if (!definition.SupportsTournamentRoleFilter)
        {
            return [];
        }

        // Only templates with the role filter reach this switch: Red and Black templates get their
        // side's two roles, and TournamentCards, the only other category with the filter, gets all
        // four.
        return definition.Category switch
        {
            CustomTopRatingCategory.Red => RedRoles,
            CustomTopRatingCategory.Black => BlackRoles,
            _ => AllRoles
        };
    }

    public static IEnumerable<CustomTopRatingMetric> SelectResultMetrics(CustomTopRatingTemplateDefinition definition, bool byPairs) =>
        definition.Metrics;

    /// <summary>
    /// True when any template of the category allows pairs; Red, Black and Universal do, while Mmr,
    /// Tournament and TournamentCards do not.
    /// </summary>
    public static bool SupportsByPairs(CustomTopRatingCategory category) =>
        Definitions.Any(definition => definition.Category == category && definition.SupportsByPairs);

    /// <summary>
    /// Checks one template rather than a category; an unknown template falls back to HostMmrGained
    /// and so reports false.
    /// </summary>
    public static bool SupportsByPairs(CustomTopRatingTemplate template) => SelectDefinition(template).SupportsByPairs;

    /// <summary>
    /// An unknown category falls back to the enum name, so it shows untranslated instead of
    /// failing.
    /// </summary>
    public static string GetCategoryLabel(CustomTopRatingCategory category) => category switch
    {
        CustomTopRatingCategory.Mmr => "MMR",
        CustomTopRatingCategory.Red => "Красные",
        CustomTopRatingCategory.Black => "Чёрные",
        CustomTopRatingCategory.Tournament => "Турниры",
        CustomTopRatingCategory.TournamentCards => "Карты на турнире",
        CustomTopRatingCategory.Universal => "Универсальные",
        _ => category.ToString()
    };

    /// <summary>
    /// Serves both the role chips and the card chips; any other role falls back to its enum name.
    /// </summary>
    public static string GetTournamentRoleLabel(MafiaRolesEnum role) => role switch
    {
        MafiaRolesEnum.Citizen => "Мирный",
        MafiaRolesEnum.Sheriff => "Шериф",
        MafiaRolesEnum.Mafia => "Мафия",
        MafiaRolesEnum.Don => "Дон",
        _ => role.ToString()
    };

    /// <summary>
    /// Null, or any value other than the two listed, reads as "Не выбрано".
    /// </summary>
    public static string GetTournamentCardResultFilterLabel(CustomTopRatingTournamentCardResultFilter? filter) => filter switch
    {
        CustomTopRatingTournamentCardResultFilter.WinsOnSelectedCards => "Победы на выбранных картах",
        CustomTopRatingTournamentCardResultFilter.LossesOnSelectedCards => "Поражения на выбранных картах",
        _ => "Не выбрано"
    };

    /// <summary>Short label of the minimum on a template card, e.g. "Мин. игр".</summary>
    public static string GetGamesLimitTagLabel(CustomTopRatingTemplate template) => GetGamesLimitSummaryLabel(template);

    /// <summary>
    /// Templates left at GamesLimitKind.Games, and unknown templates through the fallback, get the
    /// plain "Мин. игр".
    /// </summary>
    public static string GetGamesLimitSummaryLabel(CustomTopRatingTemplate template) =>
        SelectDefinition(template).GamesLimitKind switch
        {
            CustomTopRatingGamesLimitKind.GamesInTournament => "Мин. игр на турнире",
            CustomTopRatingGamesLimitKind.Tournaments => "Мин. турниров",
            _ => "Мин. игр"
        };

    /// <summary>
    /// Long form of the same label for the input field; GetGamesLimitValidationMessage uses it for
    /// single-player ratings.
    /// </summary>
    public static string GetGamesLimitFieldLabel(CustomTopRatingTemplate template) =>
        SelectDefinition(template).GamesLimitKind switch
        {
            CustomTopRatingGamesLimitKind.GamesInTournament => "Минимум игр на турнире",
            CustomTopRatingGamesLimitKind.Tournaments => "Минимум турниров",
            _ => "Минимум игр"
        };

    /// <summary>Default minimum; pairs have fewer games together, so their default is half.</summary>
    public static int GetDefaultMinGames(CustomTopRatingTemplateDefinition definition, bool byPairs) =>
        byPairs ? Math.Max(1, definition.DefaultMinGames / 2) : definition.DefaultMinGames;

    /// <summary>
    /// Pairs halve MinAllowedGames with integer division and never drop below 1. For example,
    /// RedWinRate allows 10 for a single player and 5 for pairs, and GamesPlayed gives Math.Max(1,
    /// 1 / 2) = 1.
    /// </summary>
    public static int GetGamesLimitMinAllowed(CustomTopRatingTemplateDefinition definition, bool byPairs) =>
        byPairs ? Math.Max(1, definition.MinAllowedGames / 2) : Math.Max(1, definition.MinAllowedGames);

    /// <summary>Empty when minGames is allowed, else the message to show.</summary>
    public static string GetGamesLimitValidationMessage(CustomTopRatingTemplateDefinition definition, int minGames, bool byPairs)
    {
        var minAllowed = GetGamesLimitMinAllowed(definition, byPairs);
        // A minGames equal to the limit passes: for BlackWinRate by pairs minAllowed is 5, so 5
        // returns an empty string and 4 returns a message.
        if (minGames >= minAllowed)
        {
            return string.Empty;
        }

        // Pairs always get the joint-games label whatever the template counts, which gives
        // "Минимум совместных игр: не меньше 5." for a red win rate by pairs.
        var label = byPairs ? "Минимум совместных игр" : GetGamesLimitFieldLabel(definition.Template);
        return $"{label}: не меньше {minAllowed}.";
    }

    /// <summary>E.g. "Мин. игр: 30" or, for pairs, "Мин. совместных игр: 15".</summary>
    public static string BuildGamesLimitChipTitle(CustomTopRatingQuery query)
    {
        // Pairs ignore GamesLimitKind; a single-player TournamentFirstPlaces query with MinGames 3
        // gives "Мин. турниров: 3".
        var label = query.ByPairs ? "Мин. совместных игр" : GetGamesLimitSummaryLabel(query.Template);
        return $"{label}: {query.MinGames}";
    }

    public static string BuildGamesColumnTitle(CustomTopRatingQuery? query)
    {
        if (query is null)
        {
            return "Игры";
        }

        // Pair ratings count joint games for every template, so this check comes before the
        // GamesLimitKind switch.
        if (query.ByPairs)
        {
            return "Совместные игры";
        }

        return SelectDefinition(query.Template).GamesLimitKind switch
        {
            CustomTopRatingGamesLimitKind.GamesInTournament => "Игры на турнире",
            CustomTopRatingGamesLimitKind.Tournaments => "Турниры",
            _ => "Игры"
        };
    }

    /// <summary>"Роли: …" or "Карты: …"; empty when the template has no role filter.</summary>
    public static string BuildTournamentRolesChipTitle(CustomTopRatingQuery query)
    {
        var definition = SelectDefinition(query.Template);
        // The template check comes first, so roles left in the query of a template without the
        // filter produce no chip.
        if (!definition.SupportsTournamentRoleFilter || query.TournamentRoles.Length == 0)
        {
            return string.Empty;
        }

        // TournamentCards calls roles cards: Mafia and Don give "Карты: Мафия, Дон", while a Red
        // template gives "Роли: Мирный, Шериф", in the query's own order.
        var prefix = definition.Category == CustomTopRatingCategory.TournamentCards ? "Карты" : "Роли";
        return $"{prefix}: {string.Join(", ", query.TournamentRoles.Select(GetTournamentRoleLabel))}";
    }

    /// <summary>Empty unless the template counts wins or losses on the chosen cards.</summary>
    public static string BuildTournamentCardResultChipTitle(CustomTopRatingQuery query)
    {
        // Both conditions matter: only TournamentCardResults supports this filter, and a null
        // filter gives no chip instead of the "Не выбрано" label.
        var definition = SelectDefinition(query.Template);
        return definition.SupportsTournamentCardResultFilter && query.TournamentCardResultFilter.HasValue
            ? GetTournamentCardResultFilterLabel(query.TournamentCardResultFilter)
            : string.Empty;
    }

    public static string BuildPairsChipTitle(CustomTopRatingQuery query) => query.ByPairs ? "По парам" : string.Empty;

    /// <summary>What follows "ТОП-N по", e.g. "винрейту за красных (пары)".</summary>
    public static string BuildTemplateTitle(CustomTopRatingQuery query)
    {
        // Uses RatingTitle, the dative form, not Title; BlackWinRate by pairs gives "винрейту за
        // чёрных (пары)".
        var title = SelectDefinition(query.Template).RatingTitle;
        return query.ByPairs ? $"{title} (пары)" : title;
    }

    public static string GetMetricLabel(CustomTopRatingQuery query, CustomTopRatingMetric metric)
    {
        // The side suffix comes from the template's category, so WinRate reads "Винрейт за
        // красных" under RedWinRate but plain "Винрейт" under the universal WinRate template.
        var side = SelectDefinition(query.Template).Category switch
        {
            CustomTopRatingCategory.Red => " за красных",
            CustomTopRatingCategory.Black => " за чёрных",
            _ => string.Empty
        };

        // CardResults follows the result filter: only LossesOnSelectedCards gives the losses
        // label, and a null or wins filter gives the wins label. GamesCount reads as joint games
        // for pairs.
        return metric switch
        {
            CustomTopRatingMetric.MmrGained => "Набрано MMR",
            CustomTopRatingMetric.MmrPerGame => "MMR за игру",
            CustomTopRatingMetric.WinRate => "Винрейт" + side,
            CustomTopRatingMetric.Wins => "Победы" + side,
            CustomTopRatingMetric.AverageAddPoints => "Средний доп" + side,
            CustomTopRatingMetric.AddPointsSum => "Сумма допов" + side,
            CustomTopRatingMetric.TournamentPoints => "Очки на турнире",
            CustomTopRatingMetric.FirstPlaces => "Первые места",
            CustomTopRatingMetric.TournamentsCount => "Турниры",
            CustomTopRatingMetric.CardResults =>
                query.TournamentCardResultFilter == CustomTopRatingTournamentCardResultFilter.LossesOnSelectedCards
                    ? "Поражения на картах"
                    : "Победы на картах",
            CustomTopRatingMetric.GamesCount => query.ByPairs ? "Совместные игры" : "Игры",
            _ => metric.ToString()
        };
    }

    /// <summary>The allowed TOP size closest to the given one.</summary>
    internal static int ToAllowedTopCount(int topN) =>
        AllowedTopCounts.OrderBy(count => Math.Abs(count - topN)).ThenBy(count => count).First();
}
