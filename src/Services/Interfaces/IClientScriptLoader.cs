namespace CalnoLix.WebUI.Services.Interfaces;

/// <summary>
/// Each method returns only a task, so callers learn just completion or failure, nothing about
/// which scripts were loaded.
/// </summary>
public interface IClientScriptLoader
{
    /// <summary>
    /// Ensures the chart runtime script(s) are loaded.
    /// </summary>
    Task EnsureChartRuntimeAsync();

    /// <summary>
    /// Ensures the auth runtime script(s) are loaded.
    /// </summary>
    Task EnsureAuthRuntimeAsync();

    /// <summary>
    /// Ensures the svg line chart script(s) are loaded.
    /// </summary>
    Task EnsureSvgLineChartAsync();
}
