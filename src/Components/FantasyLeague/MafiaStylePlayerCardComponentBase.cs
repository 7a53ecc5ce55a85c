/*
 * Derives the display values of a fantasy player card from the bound PlayerCard: a lowercase CSS
 * class, an uppercase label and a role title from its Rank, and a level from its StartingElo.
 * Every helper falls back to a fixed default when PlayerCard is null, and clicks reach OnClick
 * only when a card is present.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public class MafiaStylePlayerCardComponentBase : ComponentBase
{
    [Parameter]
    public PlayerFantasyCard? PlayerCard { get; set; }

    [Parameter]
    public FantasyLeagueArtifactDto? Artifact { get; set; }

    [Parameter]
    public EventCallback<PlayerFantasyCard> OnClick { get; set; }

    protected string GetRankClass()
    {
        if (PlayerCard == null) return "common";
        // Uses the enum member name, so Legendary becomes "legendary".
        return PlayerCard.Rank.ToString().ToLower();
    }

    protected string GetRankDisplayName()
    {
        if (PlayerCard == null) return "COMMON";
        
        return PlayerCard.Rank switch
        {
            FantasyCardRank.Legendary => "LEGENDARY",
            FantasyCardRank.Epic => "EPIC",
            FantasyCardRank.Rare => "RARE",
            FantasyCardRank.Common => "COMMON",
            _ => "COMMON"
        };
    }

    protected string GetPlayerRole()
    {
        if (PlayerCard == null) return "Player";
        
        return PlayerCard.Rank switch
        {
            FantasyCardRank.Legendary => "Elite Player",
            FantasyCardRank.Epic => "Master Player",
            FantasyCardRank.Rare => "Skilled Player",
            FantasyCardRank.Common => "Regular Player",
            _ => "Player"
        };
    }

    /// <summary>
    /// The cast truncates, so StartingElo 1537 gives level 153 and any value below 10 gives level
    /// 0, while a missing card gives 1.
    /// </summary>
    protected int GetPlayerLevel()
    {
        if (PlayerCard == null) return 1;
        
        // Рассчитываем уровень на основе стартового ELO (каждые 10 ELO = 1 уровень)
        return (int)(PlayerCard.StartingElo / 10);
    }

    protected async Task HandleClick()
    {
        if (PlayerCard != null)
        {
            await OnClick.InvokeAsync(PlayerCard);
        }
    }
}
