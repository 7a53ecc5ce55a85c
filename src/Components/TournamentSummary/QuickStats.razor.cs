/*
 * Renders a row of four tournament stats (citizen wins, mafia wins, citizen win rate and average
 * Elo) as a hand-built Blazor render tree. BuildRenderTree works out the win rate from the two win
 * counts, then calls RenderStatItem once per stat. Each call sits in its own region, so the helper
 * can reuse the same inner sequence numbers every time. Each item pairs a MudIcon fed raw SVG
 * markup with a value span and a label span.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.WebUI.Components.Common;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentSummary
{
    public class QuickStats : ComponentBase
    {
        /// <summary>
        /// SVG inner markup passed as MudIcon's Icon parameter; the three icon constants below are
        /// used the same way.
        /// </summary>
        private const string CitizenWinsIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.93,0.21-2.78,0.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.53-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>";

        private const string MafiaWinsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M1,5h14l-6,9v4h2v2H5v-2h2v-4L1,5z M10.1,9l1.4-2H4.49l1.4,2H10.1z M17,5h5v3h-3v9h0c0,1.66-1.34,3-3,3s-3-1.34-3-3 s1.34-3,3-3c0.35,0,0.69,0.06,1,0.17L17,5z\"/></g>";

        private const string WinRateIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 6l2.29 2.29-4.88 4.88-4-4L2 16.59 3.41 18l6-6 4 4 6.3-6.29L22 12V6z\"/>";

        private const string EloIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20.38 8.57l-1.23 1.85a8 8 0 0 1-.22 7.58H5.07A8 8 0 0 1 15.58 6.85l1.85-1.23A10 10 0 0 0 3.35 19a2 2 0 0 0 1.72 1h13.85a2 2 0 0 0 1.74-1 10 10 0 0 0-.27-10.44zm-9.79 6.84a2 2 0 0 0 2.83 0l5.66-8.49-8.49 5.66a2 2 0 0 0 0 2.83z\"/>";

        [Parameter]
        public TournamentSummaryDto TournamentSummary { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no summary set, the component renders nothing, not even the wrapper div.
            if (TournamentSummary == null)
            {
                return;
            }

            var totalWins = TournamentSummary.TotalCitizenWins + TournamentSummary.TotalMafiaWins;
            // Share of citizen wins out of all decided games, in percent. The zero check avoids
            // dividing by zero before any game is recorded. Example: 2 citizen wins and 1 mafia
            // win give 66.67, shown as "67%" by the F0 format below.
            var winRate = totalWins == 0 ? 0d : 100d * TournamentSummary.TotalCitizenWins / totalWins;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ts-quick-stats");

            // Sequence numbers 2, 4, 6 and 8 must stay fixed per call site so the renderer's diff
            // matches items between renders. The odd numbers go to the whitespace text between
            // items.
            RenderStatItem(builder, 2, "ts-stat-icon ts-stat-red", CitizenWinsIcon,
                TournamentSummary.TotalCitizenWins.ToString(), null, "Красных побед");
            builder.AddMarkupContent(3, "\n        ");

            RenderStatItem(builder, 4, "ts-stat-icon ts-stat-black", MafiaWinsIcon,
                TournamentSummary.TotalMafiaWins.ToString(), null, "Чёрных побед");
            builder.AddMarkupContent(5, "\n        ");

            RenderStatItem(builder, 6, "ts-stat-icon ts-stat-winrate", WinRateIcon,
                $"{winRate:F0}%", null, "Винрейт");
            builder.AddMarkupContent(7, "\n        ");

            // Only this item gets an inline style, which GetEloTextStyle picks from the average.
            // The other three items pass null.
            RenderStatItem(builder, 8, "ts-stat-icon ts-stat-elo", EloIcon,
                $"{TournamentSummary.AverageElo:F0}",
                CommonMafiaExtensions.GetEloTextStyle(TournamentSummary.AverageElo), "Средний Elo");

            builder.CloseElement();
        }

        private static void RenderStatItem(RenderTreeBuilder builder, int sequence, string iconClass, string icon,
            string value, string valueStyle, string label)
        {
            // The region scopes the sequence numbers 0 to 17 below, so all four calls can share
            // them without clashing with each other or with the caller's numbers.
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ts-stat-item");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", iconClass);
            builder.OpenComponent<MudIcon>(4);
            builder.AddComponentParameter(5, "Icon", icon);
            builder.AddComponentParameter(6, "Size", Size.Small);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(7, "\n            ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "ts-stat-content");

            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "ts-stat-value");
            // valueStyle comes straight from the caller and is null for every item except Elo.
            builder.AddAttribute(12, "style", valueStyle);
            builder.AddContent(13, value);
            builder.CloseElement();

            builder.AddMarkupContent(14, "\n                ");

            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "ts-stat-label");
            builder.AddContent(17, label);
            builder.CloseElement();

            builder.CloseElement();
            // Closes the content div and then the outer item div, so each item is complete before
            // its region ends.
            builder.CloseElement();

            builder.CloseRegion();
        }
    }
}
