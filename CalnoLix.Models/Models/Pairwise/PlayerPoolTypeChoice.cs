namespace CalnoLix.Models.Pairwise;

/// <summary>Where the players of a poll or tier list come from, as offered in the pool step.</summary>
public enum PlayerPoolTypeChoice
{
    Elo2AllTime,
    Elo2LastYear,
    Elo2Season2026,
    Tournament,
    Custom,

    /// <summary>Same pool as <see cref="Custom"/>: a hand-picked list of players.</summary>
    CustomList = Custom
}
