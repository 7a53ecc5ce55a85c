namespace CalnoLix.Models;

/// <summary>Groups of custom TOP rating templates, in the order the create dialog shows them.</summary>
public enum CustomTopRatingCategory
{
    /// <summary>An organization's own MMR rating.</summary>
    Mmr,

    /// <summary>Games on red roles (citizen, sheriff).</summary>
    Red,

    /// <summary>Games on black roles (mafia, don).</summary>
    Black,

    /// <summary>Tournament results.</summary>
    Tournament,

    /// <summary>Results on chosen role cards within one tournament.</summary>
    TournamentCards,

    /// <summary>All games whatever the role.</summary>
    Universal
}
