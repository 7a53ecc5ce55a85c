/*
 * Renders a two-player comparison as four matchup cards keyed "rr", "bb", "rb" and "br", then a
 * sort/filter bar and a grid of game cards. The parent supplies the comparison result, the
 * selected key and the games. Clicking a card only reports its key through MatchupSelected; the
 * card is marked active once the parent passes that key back as SelectedMatchup. The sort state
 * lives here: the bar reports changes through StateChanged, the field is replaced, and SortedGames
 * reapplies the helper on the next render. The markup is built by hand, and each helper numbers
 * its frames from zero inside its own region.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.ComparePlayers;

/// <summary>
/// Has no .razor markup: BuildRenderTree writes the render frames directly, so sequence numbers and
/// regions have to be kept consistent by hand.
/// </summary>
public class ComparePlayersMatchupsSection : ComponentBase
{
    [Parameter]
    public PlayersComparisonResultDto? ComparisonResult { get; set; }

    [Parameter]
    public string? SelectedMatchup { get; set; }

    [Parameter]
    public EventCallback<string> MatchupSelected { get; set; }

    [Parameter]
    public IReadOnlyList<MafiaGameDto> Games { get; set; } = Array.Empty<MafiaGameDto>();

    /// <summary>
    /// Owned by this component and handed to GameSortFilterBar; it is replaced, not mutated, when
    /// the bar raises StateChanged.
    /// </summary>
    private GameSortFilterState sortState = new();

    /// <summary>
    /// Recomputed on every access, so each render re-sorts and re-filters Games with the current
    /// sortState and the two player ids, which may be null.
    /// </summary>
    private IEnumerable<MafiaGameDto> SortedGames => GameSortFilterHelper.Apply(
        Games, sortState, ComparisonResult?.Player1?.PlayerId, ComparisonResult?.Player2?.PlayerId);

    /// <summary>
    /// Only forwards the key; whether the card becomes active depends on the parent setting
    /// SelectedMatchup.
    /// </summary>
    private async Task OnMatchupClicked(string matchup)
    {
        await MatchupSelected.InvokeAsync(matchup);
    }

    private string GetRoleClass(MafiaRolesEnum role)
    {
        // Any enum value without its own arm falls back to the citizen class.
        return role switch
        {
            MafiaRolesEnum.Citizen => "citizen",
            MafiaRolesEnum.Sheriff => "sheriff",
            MafiaRolesEnum.Mafia => "mafia",
            MafiaRolesEnum.Don => "don",
            _ => "citizen"
        };
    }

    private string GetRoleIcon(MafiaRolesEnum role)
    {
        // Unlisted roles get the same icon as Citizen.
        return role switch
        {
            MafiaRolesEnum.Citizen => "👍",
            MafiaRolesEnum.Sheriff => "⭐",
            MafiaRolesEnum.Mafia => "👎",
            MafiaRolesEnum.Don => "👑",
            _ => "👍"
        };
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no result nothing is rendered, not even the games grid, so later code can use
        // ComparisonResult without a null check.
        if (ComparisonResult == null)
            return;

        var result = ComparisonResult;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "matchups-section");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "matchups-grid");

        // Матчап Город vs Город
        builder.OpenRegion(4);
        // Each card sits in its own region (4–7), so RenderMatchupCard can restart its sequence
        // numbers at 0 without colliding with the sibling cards during diffing.
        RenderMatchupCard(builder, "rr", "red", "red", result.GamesRedRed.Count,
            b => RenderStackedWinRate(b, result.WinRateRedRed, "город"),
            b =>
            {
                // The two lines pass distinct region indexes 0 and 1 because they share one parent
                // region; equal indexes would give both lines the same sequence number.
                RenderLxLine(b, 0, "p1", result.Player1.Name, result.Player1RedRedLX, result.Player1RedRedLXRate);
                RenderLxLine(b, 1, "p2", result.Player2.Name, result.Player2RedRedLX, result.Player2RedRedLXRate);
            });
        builder.CloseRegion();

        // Матчап Мафия vs Мафия
        builder.OpenRegion(5);
        // The black-vs-black card has no LX line, so a fixed dash fills the stats slot.
        RenderMatchupCard(builder, "bb", "black", "black", result.GamesBlackBlack.Count,
            b => RenderStackedWinRate(b, result.WinRateBlackBlack, "мафия"),
            b => b.AddMarkupContent(0, "<div>—</div>"));
        builder.CloseRegion();

        // Матчап Красный vs Черный
        builder.OpenRegion(6);
        // In the red-vs-black case only player 1's LX figures are shown, and in the black-vs-red
        // case below only player 2's.
        RenderMatchupCard(builder, "rb", "red", "black", result.GamesRedBlack.Count,
            b => RenderVersusWinRate(b, result.WinRateRedBlack, "red", "black"),
            b => RenderLxLine(b, 0, "p1", result.Player1.Name, result.Player1RedBlackLX, result.Player1RedBlackLXRate));
        builder.CloseRegion();

        // Матчап Черный vs Красный
        builder.OpenRegion(7);
        RenderMatchupCard(builder, "br", "black", "red", result.GamesBlackRed.Count,
            b => RenderVersusWinRate(b, result.WinRateBlackRed, "black", "red"),
            b => RenderLxLine(b, 0, "p2", result.Player2.Name, result.Player2BlackRedLX, result.Player2BlackRedLXRate));
        builder.CloseRegion();

        builder.CloseElement();

        // Sort and filter bar
        builder.OpenComponent<GameSortFilterBar>(8);
        builder.AddComponentParameter(9, "Player1Name", result.Player1.Name);
        builder.AddComponentParameter(10, "Player2Name", result.Player2.Name);
        builder.AddComponentParameter(11, "State", sortState);
        // A receiver-bound EventCallback makes Blazor re-render this component after the lambda
        // assigns the new state, which refreshes SortedGames.
        builder.AddComponentParameter(12, "StateChanged",
            EventCallback.Factory.Create<GameSortFilterState>(this, (GameSortFilterState s) => sortState = s));
        builder.CloseComponent();

        // Game cards rendered directly
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "games-grid-v2");
        foreach (var game in SortedGames)
        {
            builder.OpenComponent<GameCardComponent>(15);
            builder.AddComponentParameter(16, "Game", game);
            // A missing player id is sent as 0 so that the array always has two entries.
            builder.AddComponentParameter(17, "HighlightPlayerIds",
                new[] { ComparisonResult?.Player1?.PlayerId ?? 0, ComparisonResult?.Player2?.PlayerId ?? 0 });
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Precondition: called only after BuildRenderTree has checked ComparisonResult for null, hence
    /// the null-forgiving operator. The two delegates write the win-rate block and the LX stats,
    /// each inside its own region so they can number frames from 0.
    /// </summary>
    private void RenderMatchupCard(RenderTreeBuilder builder, string matchup, string player1Color, string player2Color,
        int gamesCount, Action<RenderTreeBuilder> renderWinRate, Action<RenderTreeBuilder> renderLxStats)
    {
        var result = ComparisonResult!;

        builder.OpenElement(0, "div");
        // The key doubles as the selection id: the card is active when it equals SelectedMatchup.
        // Otherwise the class keeps a trailing space, which is harmless.
        builder.AddAttribute(1, "class", "matchup-card " + (SelectedMatchup == matchup ? "active" : ""));
        // Captures this card's key, so each card reports its own matchup when clicked.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnMatchupClicked(matchup)));

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "matchup-colors");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "matchup-player-name p1");
        builder.AddContent(7, result.Player1.Name);
        builder.CloseElement();
        // The colour names become CSS classes on the dots, such as "color-dot red p1-border".
        builder.AddMarkupContent(8,
            $" <div class=\"color-dot {player1Color} p1-border\"></div> <span class=\"matchup-vs\">vs</span> <div class=\"color-dot {player2Color} p2-border\"></div> ");
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "class", "matchup-player-name p2");
        builder.AddContent(11, result.Player2.Name);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "matchup-games");
        // The count is the number of games in the matching list of the result, passed in by the
        // caller.
        builder.AddContent(14, gamesCount);
        builder.CloseElement();
        builder.AddMarkupContent(15, "<div class=\"matchup-label\">игр</div>");

        builder.OpenRegion(16);
        renderWinRate(builder);
        builder.CloseRegion();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "lx-stats");
        builder.OpenRegion(19);
        renderLxStats(builder);
        builder.CloseRegion();
        builder.CloseElement();

        builder.AddMarkupContent(20, "<div class=\"matchup-hint\">👆 Нажмите для просмотра игр</div>");
        builder.CloseElement();
    }

    /// <summary>
    /// Both bars get the same width because in a same-colour matchup the two players share one win
    /// rate. For example, 62.5 produces "width: 62.5%" on each bar.
    /// </summary>
    private static void RenderStackedWinRate(RenderTreeBuilder builder, double winRate, string side)
    {
        // InvariantCulture keeps a dot as the decimal separator so the CSS stays valid in locales
        // that use a comma.
        var width = "width: " + winRate.ToString("F1", CultureInfo.InvariantCulture) + "%";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "matchup-winrate stacked");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "winrate-bar single p1-bar");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "winrate-fill");
        builder.AddAttribute(6, "style", width);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "winrate-bar single p2-bar");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "winrate-fill");
        builder.AddAttribute(11, "style", width);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "winrate-text");
        // Unlike the style value, the visible text uses the current culture's number format.
        builder.AddContent(14, winRate.ToString("F1"));
        builder.AddContent(15, "% " + side);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Splits the bar between the players. Player 1 gets winRate and player 2 gets the rest, so the
    /// two fills always sum to 100%.
    /// </summary>
    private void RenderVersusWinRate(RenderTreeBuilder builder, double winRate, string player1Color, string player2Color)
    {
        var result = ComparisonResult!;
        // For example, a 62.5 win rate gives 37.5 for player 2; the widths become "62.5%" and
        // "37.5%" and the labels show 62.5% and 37.5%.
        var opponentRate = 100d - winRate;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "matchup-winrate");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "winrate-bar versus");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "winrate-fill p1 " + player1Color);
        builder.AddAttribute(6, "style", "width: " + winRate.ToString("F1", CultureInfo.InvariantCulture) + "%");
        builder.CloseElement();
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "winrate-fill p2 " + player2Color);
        builder.AddAttribute(9, "style", "width: " + opponentRate.ToString("F1", CultureInfo.InvariantCulture) + "%");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "winrate-labels");
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", "winrate-label p1");
        builder.AddContent(14, result.Player1.Name);
        builder.AddContent(15, " ");
        builder.AddContent(16, winRate.ToString("F1"));
        builder.AddContent(17, "%");
        builder.CloseElement();
        builder.AddMarkupContent(18, " ");
        builder.OpenElement(19, "span");
        builder.AddAttribute(20, "class", "winrate-label p2");
        builder.AddContent(21, result.Player2.Name);
        builder.AddContent(22, " ");
        builder.AddContent(23, opponentRate.ToString("F1"));
        builder.AddContent(24, "%");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Opens its own region at the caller's index so that several lines can sit under one parent
    /// with internal sequence numbers 0–9 each time. The count and rate are object and are rendered
    /// with their own string conversion, so any numeric type can be passed.
    /// </summary>
    private static void RenderLxLine(RenderTreeBuilder builder, int region, string playerClass, string playerName,
        object lxCount, object lxRate)
    {
        builder.OpenRegion(region);
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "span");
        builder.AddAttribute(2, "class", "player-name " + playerClass);
        builder.AddContent(3, playerName);
        builder.CloseElement();
        builder.AddMarkupContent(4, " ПУ: ");
        builder.OpenElement(5, "span");
        builder.AddContent(6, lxCount);
        builder.CloseElement();
        builder.AddContent(7, " (");
        // The rate is written as given; no rounding or formatting is applied here, unlike the win
        // rates.
        builder.AddContent(8, lxRate);
        builder.AddContent(9, "%)");
        builder.CloseElement();
        builder.CloseRegion();
    }
}
