namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Preset for narrowing how far back to look when the filter is in Past mode.
/// </summary>
public enum PastPeriodPreset
{
    /// <summary>
    /// None is the first member, so it is the default preset.
    /// </summary>
    None,
    LastWeek,
    LastMonth
}
