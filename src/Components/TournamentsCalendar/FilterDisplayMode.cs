namespace CalnoLix.WebUI.Components.TournamentsCalendar;

/// <summary>
/// Compact is the first member, so it is the default mode.
/// </summary>
public enum FilterDisplayMode
{
    Compact,
    ExpandedDesktop,
    ExpandedMobile,

    /// <summary>
    /// The not-expanded mode under its other name.
    /// </summary>
    Standard = Compact
}
