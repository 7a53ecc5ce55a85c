namespace CalnoLix.Models.Pairwise;

/// <summary>Kind of player pool sent to the server.</summary>
public enum PlayerPoolType
{
    /// <summary>A range of places of an Elo rating, optionally limited to regions.</summary>
    Rating,

    /// <summary>The participants of one tournament.</summary>
    Tournament,

    /// <summary>A hand-picked list of players.</summary>
    Custom
}
