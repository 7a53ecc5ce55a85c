/*
 * Team header showing name, optional owner title, coins and crystals, with a shop button that
 * raises the parent's OnShopClick callback.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public class TeamResourceBarComponentBase : BaseViewComponent
{
    [Parameter] public string TeamName { get; set; } = string.Empty;
    [Parameter] public string? OwnerTitle { get; set; }
    [Parameter] public int Coins { get; set; }
    [Parameter] public int Crystals { get; set; }
    [Parameter] public EventCallback OnShopClick { get; set; }

    protected async Task HandleShopClick()
    {
        await OnShopClick.InvokeAsync();
    }
}
