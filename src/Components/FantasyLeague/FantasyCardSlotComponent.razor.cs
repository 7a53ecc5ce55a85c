/*
 * Code-behind for one card slot of a given rank. It builds the slot's CSS classes, its multiplier
 * label and its rank title. A click is reported to the parent through OnSlotClick unless the slot
 * is busy.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyCardSlotComponent : ComponentBase
{
    [Parameter]
    public PlayerFantasyCard? CardInSlot { get; set; }

    [Parameter]
    public FantasyCardRank Rank { get; set; } = FantasyCardRank.Common;

    [Parameter]
    public EventCallback<FantasyCardSlotComponent> OnSlotClick { get; set; }

    /// <summary>
    /// Nullable. Only true counts as busy, and null behaves like false.
    /// </summary>
    [Parameter]
    public bool? IsBusy { get; set; }

    [Parameter]
    public decimal[]? SlotMultipliers { get; set; }

    /// <summary>
    /// Passes the component itself to the parent, so the handler can read this slot's Rank and
    /// CardInSlot.
    /// </summary>
    private async Task HandleSlotClick()
    {
        if (IsBusy == true)
            return;

        await OnSlotClick.InvokeAsync(this);
    }

    /// <summary>
    /// Unknown ranks fall back to the common class. The disabled class is appended only when IsBusy
    /// is true, which avoids a trailing space.
    /// </summary>
    private string GetSlotClassByRank()
    {
        var baseClass = "fantasy-card-slot";
        var rankClass = Rank switch
        {
            FantasyCardRank.Legendary => "slot-legendary",
            FantasyCardRank.Epic => "slot-epic",
            FantasyCardRank.Rare => "slot-rare",
            FantasyCardRank.Common => "slot-common",
            _ => "slot-common"
        };

        var busyClass = IsBusy == true ? "slot-disabled" : string.Empty;
        return string.IsNullOrEmpty(busyClass) ? $"{baseClass} {rankClass}" : $"{baseClass} {rankClass} {busyClass}";
    }

    /// <summary>
    /// These classes are fixed per rank and do not follow SlotMultipliers, so custom coefficients
    /// change the text but not the class. Unknown ranks get multiplier-x1.
    /// </summary>
    private string GetMultiplierClassByRank()
    {
        var baseClass = "multiplier-text";
        var rankClass = Rank switch
        {
            FantasyCardRank.Legendary => "multiplier-x1",
            FantasyCardRank.Epic => "multiplier-x1-2",
            FantasyCardRank.Rare => "multiplier-x1-6",
            FantasyCardRank.Common => "multiplier-x2",
            _ => "multiplier-x1"
        };

        return $"{baseClass} {rankClass}";
    }

    private string GetSlotContainerClass()
    {
        return CardInSlot != null ? "slot-container" : "slot-container slot-empty-container";
    }

    /// <summary>
    /// Falls back to the default coefficients when the parent passes none. F1 formatting under the
    /// current culture shows one decimal, so 1.6 becomes "1.6" or "1,6".
    /// </summary>
    private string GetMultiplierTextByRank()
    {
        var coefficients = SlotMultipliers ?? FantasyLeagueSettings.DefaultSlotMultipliers;
        var multiplier = FantasyLeagueSettings.GetRankCoef(Rank, coefficients);
        return $"Очки х {multiplier:F1}";
    }

    private string GetRankNameByRank()
    {
        return Rank switch
        {
            FantasyCardRank.Legendary => "⚜БОСС⚜",
            FantasyCardRank.Epic => "◆КОНСИЛЬЕРИ◆",
            FantasyCardRank.Rare => "★ПОДРУЧНЫЙ★",
            FantasyCardRank.Common => "•КАПИТАН•",
            _ => "ПОЗИЦИЯ"
        };
    }
}
