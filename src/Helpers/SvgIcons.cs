namespace CalnoLix.WebUI.Helpers;

/// <summary>
/// Inline SVG markup for each MafiaIcon, optionally recoloured.
/// </summary>
public class SvgIcons
{
    public Task<string> GetIcon(MafiaIcon icon, MafiaColor? color = null, MafiaColor? secondColor = null) =>
        Task.FromResult(string.Empty);
}
