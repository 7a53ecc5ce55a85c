/*
 * Shows the top bar with the team name, owner title, coins and crystals passed in as parameters.
 * The shop button forwards to OnShopClick, which does nothing when no handler is bound.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.AltFantasy;

/// <summary>
/// Верхняя панель для альтернативного экрана Fantasy.
/// </summary>
public class AltTopBarBase : ComponentBase
{
    [Parameter]
    public string TeamName { get; set; }

    [Parameter]
    public string OwnerTitle { get; set; }

    [Parameter]
    public int Coins { get; set; }

    [Parameter]
    public int Crystals { get; set; }

    [Parameter]
    public EventCallback OnShopClick { get; set; }

    protected async Task HandleShopClick()
    {
        await OnShopClick.InvokeAsync();
    }
}
