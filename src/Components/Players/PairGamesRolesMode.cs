namespace CalnoLix.WebUI.Components.Players;

/// <summary>
/// Filter mode for pair-related games.
/// </summary>
public enum PairGamesRolesMode
{
    /// <summary>
    /// No filter.
    /// </summary>
    None,

    /// <summary>
    /// Players are in the same team.
    /// </summary>
    SameTeam,

    /// <summary>
    /// Players are in different teams (mafia vs citizens).
    /// </summary>
    DifferentTeam,

    /// <summary>
    /// Players have specific roles.
    /// </summary>
    Explicit
}
