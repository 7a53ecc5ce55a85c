/*
 * Builds a centred, wrapping strip of player cards by hand with RenderTreeBuilder, one card for
 * each (player, index) pair in Players. BuildRenderTree opens a MudItem. For each player it works
 * out a badge text and CSS class from GlobalStatistics, then hands the card body to
 * BuildPlayerCard inside a MudPaper sized by GetWidth. BuildPlayerCard stacks the badged avatar
 * above up to two optional text rows. Its background comes from GetBackgroundColorStyle, which
 * shades each card by its index relative to the size of Players.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerAssistent;
using MudBlazor;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;

namespace CalnoLix.WebUI.Components.TournamentPlayerAssistant
{
    public class TopPlayersInGameList : BaseViewComponent
    {
        /// <summary>
        /// The int in each tuple is the shading index, not a rank that is shown. Players is
        /// enumerated once by the loop and again by Count() for every card, so it should be cheap
        /// to enumerate repeatedly.
        /// </summary>
        [Parameter]
        public required IEnumerable<(MainPlayerPairStatisticsDto player, int)> Players { get; set; }
        
        /// <summary>
        /// This value is used only to place the player within GlobalStatistics, so it is never
        /// called when GlobalStatistics is null.
        /// </summary>
        [Parameter]
        public required Func<MainPlayerPairStatisticsDto, double> DoubleValueSelector { get; set; }
        
        /// <summary>
        /// When null, the bold first text row is not emitted at all.
        /// </summary>
        [Parameter]
        public Func<MainPlayerPairStatisticsDto, string>? FirstRowTextSelector { get; set; }

        /// <summary>
        /// When null, the caption row is not emitted.
        /// </summary>
        [Parameter]
        public Func<MainPlayerPairStatisticsDto, string>? SecondRowTextSelector { get; set; }

        /// <summary>
        /// When null, every badge gets empty content and no class.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double>? GlobalStatistics { get; set; }

        [Parameter]
        public string StringParameter { get; set; } = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed literals so the renderer's diff can match frames
            // between renders. Inside the foreach the same numbers repeat for every card.
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Class", "d-flex flex-wrap justify-center");
            builder.AddComponentParameter(2, "Style", "border: 2px solid #4CAF50; background: linear-gradient(135deg, #e0e0e0, #a9a9a9); box-shadow: 0 4px 8px rgba(0, 0, 0, 0.1); border-radius: 15px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                foreach (var (player, index) in Players)
                {
                    // Both values stay empty unless statistics are supplied, and BuildPlayerCard
                    // passes them to the badge either way.
                    string topPositionString = "";
                    string classForTopPosition = "";
                    if (GlobalStatistics != null)
                    {
                        // The single topPosition result drives both the badge text and its CSS
                        // class, so the two always agree.
                        GlobalStatisticsTopEnum topPosition = CommonMafiaExtensions.GetTopPositionInGlobalStatistics(GlobalStatistics, DoubleValueSelector(player), true);
                        topPositionString = CommonMafiaExtensions.ConvertTopPercentToString(topPosition);
                        classForTopPosition = CommonMafiaExtensions.GetClassForTopPosition(topPosition, true);
                    }

                    itemBuilder.OpenComponent<MudPaper>(4);
                    // The width is read at render time, so a re-render after the breakpoint
                    // changes resizes every card.
                    itemBuilder.AddComponentParameter(5, "Width", GetWidth());
                    itemBuilder.AddComponentParameter(6, "Style", "border-radius: 15px;");
                    itemBuilder.AddComponentParameter(7, "Elevation", 0);
                    itemBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(paperBuilder =>
                        BuildPlayerCard(paperBuilder, player, index, topPositionString, classForTopPosition)));
                    itemBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildPlayerCard(RenderTreeBuilder builder, MainPlayerPairStatisticsDto player, int index, string topPositionString, string classForTopPosition)
        {
            builder.OpenComponent<MudCard>(9);
            builder.AddComponentParameter(10, "Class", "p-2");
            // The card colour depends only on index and the count of Players.
            builder.AddComponentParameter(11, "Style", GetBackgroundColorStyle(index));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudStack>(13);
                cardBuilder.AddComponentParameter(14, "Spacing", 1);
                cardBuilder.AddComponentParameter(15, "AlignItems", (AlignItems?)AlignItems.Center);
                cardBuilder.AddComponentParameter(16, "Justify", (Justify?)Justify.Center);
                cardBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudBadge>(18);
                    stackBuilder.AddComponentParameter(19, "Content", topPositionString);
                    stackBuilder.AddComponentParameter(20, "Overlap", true);
                    stackBuilder.AddComponentParameter(21, "BadgeClass", classForTopPosition);
                    stackBuilder.AddComponentParameter(22, "Origin", Origin.TopRight);
                    stackBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(badgeBuilder =>
                    {
                        badgeBuilder.OpenComponent<PlayerAvatarComponent>(24);
                        // The avatar shows the opponent's player info from
                        // OpponentPlayerStatistics, not a field of the pair DTO itself.
                        badgeBuilder.AddComponentParameter(25, "OpponentPlayer", player.OpponentPlayerStatistics.PlayerInfo);
                        badgeBuilder.AddComponentParameter(26, "Size", Size.Large);
                        badgeBuilder.AddComponentParameter(27, "LabelTypo", Typo.body2);
                        badgeBuilder.AddComponentParameter(28, "LabelColor", "black");
                        badgeBuilder.CloseComponent();
                    }));
                    stackBuilder.CloseComponent();

                    if (FirstRowTextSelector != null)
                    {
                        stackBuilder.OpenComponent<MudText>(29);
                        stackBuilder.AddComponentParameter(30, "Class", "mt-1");
                        stackBuilder.AddComponentParameter(31, "Align", Align.Center);
                        stackBuilder.AddComponentParameter(32, "Typo", Typo.body2);
                        stackBuilder.AddComponentParameter(33, "Style", "font-weight: bold;");
                        stackBuilder.AddComponentParameter(34, "Color", Color.Dark);
                        stackBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder =>
                            textBuilder.AddContent(36, FirstRowTextSelector!(player))));
                        stackBuilder.CloseComponent();
                    }

                    if (SecondRowTextSelector != null)
                    {
                        stackBuilder.OpenComponent<MudText>(37);
                        stackBuilder.AddComponentParameter(38, "Class", "mt-1");
                        stackBuilder.AddComponentParameter(39, "Align", Align.Center);
                        stackBuilder.AddComponentParameter(40, "Typo", Typo.caption);
                        // Keeps the caption on one line even when the card is narrow.
                        stackBuilder.AddComponentParameter(41, "Style", "white-space: nowrap;");
                        stackBuilder.AddComponentParameter(42, "Color", Color.Dark);
                        stackBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(textBuilder =>
                            textBuilder.AddContent(44, SecondRowTextSelector!(player))));
                        stackBuilder.CloseComponent();
                    }
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private string GetBackgroundColorStyle(int index)
        {
            // With 5 players maxIndex is 4. Index 2 gives normalizedIndex 0.5, saturation 50 and
            // lightness 80, so the style is hsl(120, 50%, 80%). Index 0 gives hsl(120, 100%, 60%)
            // and index 4 gives hsl(120, 0%, 100%), which is white. With one player, maxIndex is 0
            // and the guard yields 0, which avoids a division by zero and gives full green.
            int maxIndex = Players.Count() - 1;
            // Normalize index to a value between 0 and 1
            double normalizedIndex = maxIndex > 0 ? (double)index / maxIndex : 0;

            // Fixed hue for green
            int hue = 120; // Green

            // Linearly interpolate saturation from 100% to 0%
            int saturation = (int)(100d * (1 - normalizedIndex));
            
            // Interpolate lightness from 60% to 100%
            int lightness = (int)(60d + 40d * normalizedIndex);

            // Return the calculated color style
            return $"background-color: hsl({hue}, {saturation}%, {lightness}%);";
        }
        
        private string GetWidth()
        {
            // Xs and Sm fit two cards per row, Md five, and Lg and above ten. Any other breakpoint
            // value falls back to full width.
            string width = CurrentBreakpoint switch
            {
                Breakpoint.Xs => "50%",
                Breakpoint.Sm => "50%",
                Breakpoint.Md => "20%",
                Breakpoint.Lg => "10%",
                Breakpoint.Xl => "10%",
                Breakpoint.Xxl => "10%",
                _ => "100%"
            };
            return width;
        }
        
    }
}
