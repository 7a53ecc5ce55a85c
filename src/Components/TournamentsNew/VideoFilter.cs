namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Filter on presence of video recorded for the tournament.
/// </summary>
public enum VideoFilter
{
    /// <summary>
    /// All is the first member, so it is the default filter.
    /// </summary>
    All,
    With,
    Without
}
