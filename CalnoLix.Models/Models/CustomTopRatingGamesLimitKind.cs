namespace CalnoLix.Models;

/// <summary>What a template's minimum ("min games") counts.</summary>
internal enum CustomTopRatingGamesLimitKind
{
    /// <summary>Games in the period.</summary>
    Games,

    /// <summary>Games within one tournament.</summary>
    GamesInTournament,

    /// <summary>Tournaments played in the period.</summary>
    Tournaments
}
