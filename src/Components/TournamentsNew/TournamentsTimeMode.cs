namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Time direction for the unified tournaments filter.
/// </summary>
public enum TournamentsTimeMode
{
    /// <summary>
    /// Future is the first member, so it is the default mode.
    /// </summary>
    Future,
    Past,

    /// <summary>
    /// Future under its other name.
    /// </summary>
    Upcoming = Future
}
