namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Preset for how far into the future to show (today → offset).
/// </summary>
public enum FutureRangePreset
{
    /// <summary>
    /// Week is the first member, so it is the default preset.
    /// </summary>
    Week,
    Month,
    SixMonths,
    Year
}
