/*
 * Shows one player card. It receives the card, an artifact and a click callback as parameters,
 * derives the rank CSS class, rank label, role text and level from the card, and uses fixed
 * defaults while no card is set. HandleClick passes the card to the callback only when a card is
 * present.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.WebUI.Components.FantasyLeague;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.AltFantasy;

/// <summary>
/// Отдельная карточка участника для альтернативного Fantasy-блока.
/// </summary>
public class AltPlayerCardBase : ComponentBase
{
    [Parameter]
    public PlayerFantasyCard? PlayerCard { get; set; }

    [Parameter]
    public FantasyLeagueArtifactDto? Artifact { get; set; }

    [Parameter]
    public EventCallback<PlayerFantasyCard> OnClick { get; set; }

    protected string GetRankClass()
    {
        if (PlayerCard == null)
        {
            return "common";
        }

        return PlayerCard.Rank switch
        {
            FantasyCardRank.Legendary => "legendary",
            FantasyCardRank.Epic => "epic",
            FantasyCardRank.Rare => "rare",
            _ => "common"
        };
    }

    protected string GetRankLabel()
    {
        if (PlayerCard == null)
        {
            return "Common";
        }

        return PlayerCard.Rank switch
        {
            FantasyCardRank.Legendary => "Legendary",
            FantasyCardRank.Epic => "Epic",
            FantasyCardRank.Rare => "Rare",
            _ => "Common"
        };
    }

    protected string GetPlayerRole()
    {
        // The role text is the name of the organization enum value. "Player" appears only when the
        // card or its player info is null.
        return PlayerCard?.PlayerInfo?.Organization.ToString() ?? "Player";
    }

    protected int GetPlayerLevel()
    {
        if (PlayerCard == null)
        {
            return 1;
        }

        // The divisor here is 35, not 10 as in the team builder. For example, a rating of 1540
        // gives 44 and a rating of 1365 gives 39. The level never drops below 1.
        var levelFromRating = (int)Math.Round(PlayerCard.StartingElo / 35m, MidpointRounding.AwayFromZero);
        return Math.Max(1, levelFromRating);
    }

    protected async Task HandleClick()
    {
        // Without a card, the callback is not invoked, so handlers never receive null.
        if (PlayerCard == null)
        {
            return;
        }

        await OnClick.InvokeAsync(PlayerCard);
    }
}
