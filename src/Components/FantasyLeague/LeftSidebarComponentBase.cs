using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.FantasyLeague;

/// <summary>
/// Parameter defaults are shown until the parent binds real values; any parameter left unbound
/// keeps its default.
/// </summary>
public class LeftSidebarComponentBase : BaseViewComponent
{
    [Parameter]
    public int WinsAsMafia { get; set; } = 15;
    [Parameter]
    public decimal WinRate { get; set; } = 67;
    // The alternative team page passes these two names; the overall one is the WinRate shown.
    [Parameter]
    public int WinrateAsMafia { get; set; } = 67;
    [Parameter]
    public int OverallWinrate { get => (int)WinRate; set => WinRate = value; }
    [Parameter]
    public int TotalScore { get; set; } = 12500;
    [Parameter]
    public int GlobalRank { get; set; } = 127;
}
