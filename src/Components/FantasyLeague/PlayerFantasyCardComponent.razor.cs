/*
 * Renders one player's fantasy card, picking CSS classes and a title from the card's rank and
 * tracking whether the card is flipped.
 */
using Microsoft.AspNetCore.Components;
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class PlayerFantasyCardComponent : ComponentBase
{
    [Parameter, EditorRequired]
    public required PlayerFantasyCard PlayerCard { get; set; }
    /// <summary>
    /// Starts false, so the card shows its front until the first click.
    /// </summary>
    private bool isFlipped;

    private string GetCardClassByRank()
    {
        // The base class is always kept. Bronze, for example, yields "player-fantasy-card
        // player-fantasy-card-legendary". Diamond and any unlisted rank share the common style.
        return $"player-fantasy-card {PlayerCard.Rank switch
        {
            FantasyCardRank.Bronze => "player-fantasy-card-legendary",
            FantasyCardRank.Silver => "player-fantasy-card-epic",
            FantasyCardRank.Gold => "player-fantasy-card-rare",
            FantasyCardRank.Diamond => "player-fantasy-card-common",
            _ => "player-fantasy-card-common"
        }}";
    }

    private string GetFullCardClass()
    {
        return GetCardClassByRank();
    }

    private string GetFlipCardClass()
    {
        // "flipped" is added next to the base class rather than replacing it.
        return isFlipped ? "card-flip-inner flipped" : "card-flip-inner";
    }

    private string GetCardTitleByRank()
    {
        return PlayerCard.Rank switch
        {
            FantasyCardRank.Bronze => "⚜БОСС⚜",
            FantasyCardRank.Silver => "◆КОНСИЛЬЕРИ◆"  ,
            FantasyCardRank.Gold => "★ПОДРУЧНЫЙ★",
            FantasyCardRank.Diamond => "•КАПИТАН•",
            _ => "•КАПИТАН•"
        };
    }

    private void HandleFlipClick()
    {
        // Each call reverses the state, so two clicks return to the front.
        isFlipped = !isFlipped;
    }
}
