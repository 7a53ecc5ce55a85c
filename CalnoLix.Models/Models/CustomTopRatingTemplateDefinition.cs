namespace CalnoLix.Models;

/// <summary>Settings of one custom TOP rating template.</summary>
public class CustomTopRatingTemplateDefinition
{
    public CustomTopRatingTemplate Template { get; init; }

    public CustomTopRatingCategory Category { get; init; }

    /// <summary>Card title in the create dialog.</summary>
    public string Title { get; init; } = string.Empty;

    /// <summary>Default of the minimum (games or tournaments) for a single-player rating.</summary>
    public int DefaultMinGames { get; init; }

    /// <summary>The metric exists only within one organization (e.g. its MMR).</summary>
    public bool RequiresSingleOrganization { get; init; }

    /// <summary>The rating can be limited to chosen roles (cards).</summary>
    public bool SupportsTournamentRoleFilter { get; init; }

    /// <summary>The rating counts either wins or losses on the chosen cards.</summary>
    public bool SupportsTournamentCardResultFilter { get; init; }

    /// <summary>Title after "ТОП-N по …" (dative).</summary>
    internal string RatingTitle { get; init; } = string.Empty;

    /// <summary>Lowest minimum that still gives a meaningful single-player rating.</summary>
    internal int MinAllowedGames { get; init; } = 1;

    internal bool SupportsByPairs { get; init; }

    internal CustomTopRatingGamesLimitKind GamesLimitKind { get; init; }

    internal IReadOnlyList<CustomTopRatingMetric> Metrics { get; init; } = [];
}
