/*
 * Renders a comparison banner: a player search on each side and, while a comparison result is
 * present, a head-to-head wins panel between them. Each search is bound two-way to the parent
 * through the id/info parameter pairs and their Changed callbacks. When either search reports a
 * player change, the component raises SelectionChanged and then re-renders. The middle panel reads
 * both players, their win counts and the shared games from ComparisonResult, so when that result
 * is non-null its Player1 and Player2 must also be non-null. IsLoading disables both searches.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using MudBlazor;

namespace CalnoLix.WebUI.Components.ComparePlayers
{
    public class ComparePlayersHeaderBanner : ComponentBase
    {
        /// <summary>
        /// When null, only the empty wins slot is rendered between the two searches.
        /// </summary>
        [Parameter] public PlayersComparisonResultDto? ComparisonResult { get; set; }
        [Parameter] public int? PlayerId1 { get; set; }
        [Parameter] public EventCallback<int?> PlayerId1Changed { get; set; }
        [Parameter] public MafiaPlayerInfoDto? PlayerInfo1 { get; set; }
        [Parameter] public EventCallback<MafiaPlayerInfoDto?> PlayerInfo1Changed { get; set; }
        [Parameter] public int? PlayerId2 { get; set; }
        [Parameter] public EventCallback<int?> PlayerId2Changed { get; set; }
        [Parameter] public MafiaPlayerInfoDto? PlayerInfo2 { get; set; }
        [Parameter] public EventCallback<MafiaPlayerInfoDto?> PlayerInfo2Changed { get; set; }
        [Parameter] public bool IsLoading { get; set; }
        /// <summary>
        /// Raised after either search reports a new or cleared player, so the parent can reload the
        /// comparison.
        /// </summary>
        [Parameter] public EventCallback SelectionChanged { get; set; }
        /// <summary>
        /// Passed to both avatars in the wins panel as their click target template.
        /// </summary>
        [Parameter] public string PlayerStatisticsUrlTemplate { get; set; }

        /// <summary>
        /// The player argument is not used; the new values reach the parent through the bound
        /// PlayerId1/PlayerInfo1 callbacks, and this only signals that the selection changed.
        /// </summary>
        private void OnPlayer1Changed(MafiaPlayerInfoDto? player)
        {
            // InvokeAsync runs the work on the renderer's dispatcher, and the returned task is
            // discarded, so this handler returns before the parent's SelectionChanged handler
            // finishes.
            _ = InvokeAsync(async () =>
            {
                await SelectionChanged.InvokeAsync();
                // Re-renders after the parent has reacted, so the banner picks up parameters the
                // parent changed, such as IsLoading or ComparisonResult.
                StateHasChanged();
            });
        }

        /// <summary>
        /// Mirrors OnPlayer1Changed for the right-hand search.
        /// </summary>
        private void OnPlayer2Changed(MafiaPlayerInfoDto? player)
        {
            _ = InvokeAsync(async () =>
            {
                await SelectionChanged.InvokeAsync();
                StateHasChanged();
            });
        }

        /// <summary>
        /// Sequence numbers are fixed literals that the renderer's diff uses to match frames
        /// between renders. They must stay unique and constant per source position. The conditional
        /// wins block uses 21 through 72, and the right column resumes at 73.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "header-banner cp-header-banner");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "cp-banner-grid");

            // Left player search
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "cp-player-card cp-left");
            builder.OpenComponent<SearchPlayerComponent>(6);
            builder.AddComponentParameter(7, "PlayerId", PlayerId1);
            builder.AddComponentParameter(8, "PlayerIdChanged", EventCallback.Factory.Create<int?>(this, PlayerId1Changed));
            // The expression identifies the bound property, as Blazor generates for @bind, so the
            // child can refer to the field it is bound to.
            builder.AddComponentParameter(9, "PlayerIdExpression", (Expression<Func<int?>>)(() => PlayerId1));
            builder.AddComponentParameter(10, "PlayerInfo", PlayerInfo1);
            builder.AddComponentParameter(11, "PlayerInfoChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto?>(this, PlayerInfo1Changed));
            builder.AddComponentParameter(12, "PlayerInfoExpression", (Expression<Func<MafiaPlayerInfoDto?>>)(() => PlayerInfo1));
            builder.AddComponentParameter(13, "Label", "Игрок 1");
            builder.AddComponentParameter(14, "Variant", Variant.Filled);
            builder.AddComponentParameter(15, "Clearable", true);
            // Both searches lock while the parent reports loading, so the selection cannot change
            // mid-request.
            builder.AddComponentParameter(16, "Disabled", IsLoading);
            // The child's PlayerChanged notification is routed to this component's handler rather
            // than straight to the parent.
            builder.AddComponentParameter(17, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto?>(this, OnPlayer1Changed));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n\n        ");

            // Head-to-head wins
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "cp-wins-slot");
            // The whole panel, including the avatars, win counts and bar, is omitted until a
            // result exists.
            if (ComparisonResult != null)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "wins-panel");
                builder.AddMarkupContent(23, "<div class=\"wins-title\"><div class=\"label\">Победы в совместных играх</div></div>\n                    ");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "wins-line");

                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "wins-side left");
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "cp-wins-avatar");
                builder.OpenComponent<PlayerAvatarComponent>(30);
                builder.AddComponentParameter(31, "OpponentPlayer", ComparisonResult.Player1);
                builder.AddComponentParameter(32, "Size", Size.Large);
                builder.AddComponentParameter(33, "ShowPlayerName", false);
                // Dereferences Player1 directly, so a result without Player1 throws here.
                builder.AddComponentParameter(34, "TooltipText", ComparisonResult.Player1.Name);
                builder.AddComponentParameter(35, "ClickUrlTemplate", PlayerStatisticsUrlTemplate);
                builder.AddComponentParameter(36, "TooltipClass", "cp-wins-avatar-tooltip");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(37, "\n                            ");
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "class", "value");
                builder.AddContent(40, ComparisonResult.Player1Wins);
                builder.CloseElement();
                builder.CloseElement();

                // The bar widths come from the share of head-to-head wins. For example, 3 and 1
                // wins give a total of 4 and 75.0% for player 1.
                int totalWins = ComparisonResult.Player1Wins + ComparisonResult.Player2Wins;
                // With no wins on either side, the bar splits evenly at 50% rather than dividing
                // by zero.
                double player1Percent = totalWins > 0
                    ? (double)ComparisonResult.Player1Wins / totalWins * 100d
                    : 50d;

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "split-bar important");
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "p1");
                // Invariant culture keeps the decimal separator a dot, as CSS requires. Under a
                // culture that uses a comma, "75,0%" would be an invalid width.
                builder.AddAttribute(45, "style", $"width: {player1Percent.ToString("F1", CultureInfo.InvariantCulture)}%");
                builder.CloseElement();
                builder.AddMarkupContent(46, "\n                            ");
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "p2");
                // The right segment takes the remainder, so both widths come from one value. For
                // example, 2 of 3 wins gives 66.666…, rendered as "66.7" and "33.3".
                builder.AddAttribute(49, "style", $"width: {(100d - player1Percent).ToString("F1", CultureInfo.InvariantCulture)}%");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(50, "\n                        ");

                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "wins-side right");
                builder.OpenElement(53, "span");
                builder.AddAttribute(54, "class", "value");
                // Player 2's count sits before its avatar, mirroring the left side's
                // avatar-then-count order.
                builder.AddContent(55, ComparisonResult.Player2Wins);
                builder.CloseElement();
                builder.AddMarkupContent(56, "\n                            ");
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "cp-wins-avatar");
                builder.OpenComponent<PlayerAvatarComponent>(59);
                builder.AddComponentParameter(60, "OpponentPlayer", ComparisonResult.Player2);
                builder.AddComponentParameter(61, "Size", Size.Large);
                builder.AddComponentParameter(62, "ShowPlayerName", false);
                // Like the left side, this assumes Player2 is non-null whenever a result is
                // present.
                builder.AddComponentParameter(63, "TooltipText", ComparisonResult.Player2.Name);
                builder.AddComponentParameter(64, "ClickUrlTemplate", PlayerStatisticsUrlTemplate);
                builder.AddComponentParameter(65, "TooltipClass", "cp-wins-avatar-tooltip");
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.AddMarkupContent(66, "\n                    ");
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "wins-title");
                builder.OpenElement(69, "div");
                builder.AddAttribute(70, "class", "sub");
                // Shows the number of shared games, not the sum of wins. Shared games with neither
                // of the two winning count here but not in the bar.
                builder.AddContent(71, ComparisonResult.GamesTogether.Count);
                builder.AddMarkupContent(72, " игр");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the wins slot, which is rendered even without a result, so the right search
            // keeps the same position in the tree across renders.
            builder.CloseElement();
            builder.AddMarkupContent(73, "\n\n        ");

            // Right player search
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "cp-player-card cp-right");
            builder.OpenComponent<SearchPlayerComponent>(76);
            builder.AddComponentParameter(77, "PlayerId", PlayerId2);
            builder.AddComponentParameter(78, "PlayerIdChanged", EventCallback.Factory.Create<int?>(this, PlayerId2Changed));
            builder.AddComponentParameter(79, "PlayerIdExpression", (Expression<Func<int?>>)(() => PlayerId2));
            builder.AddComponentParameter(80, "PlayerInfo", PlayerInfo2);
            builder.AddComponentParameter(81, "PlayerInfoChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto?>(this, PlayerInfo2Changed));
            builder.AddComponentParameter(82, "PlayerInfoExpression", (Expression<Func<MafiaPlayerInfoDto?>>)(() => PlayerInfo2));
            builder.AddComponentParameter(83, "Label", "Игрок 2");
            builder.AddComponentParameter(84, "Variant", Variant.Filled);
            builder.AddComponentParameter(85, "Clearable", true);
            // Shares IsLoading with the left search, so both lock and unlock together.
            builder.AddComponentParameter(86, "Disabled", IsLoading);
            builder.AddComponentParameter(87, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto?>(this, OnPlayer2Changed));
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the grid container and then the outer banner, matching the two elements
            // opened first.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
