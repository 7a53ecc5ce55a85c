/*
 * Renders a glass-styled tournament summary card straight into the Blazor render tree rather than
 * from Razor markup. BuildRenderTree lays out the card's outer and content divs, then calls one
 * helper per section (status and logo, title link, info chips, top three places, team win bar,
 * bottom stats, action buttons). Each helper wraps its output in a region opened at the sequence
 * number the caller passes, so the helper's own numbering can restart at 0 without clashing with
 * its siblings. All content comes from the Summary parameter, and the button links are built by
 * substituting the tournament Id into the two URL template parameters.
 */
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.Utils;

namespace CalnoLix.WebUI.Components.TournamentSummary
{
    /// <summary>
    /// Builds its output by hand in BuildRenderTree, so every sequence number below must stay a
    /// fixed literal for each call site; the renderer diffs by these numbers, and numbers computed
    /// at runtime would break that diffing.
    /// </summary>
    public class TournamentCardCombined : ComponentBase
    {
        /// <summary>
        /// Inner SVG markup for MudIcon and MudButton.StartIcon; these five constants are passed as
        /// icon strings and never parsed here.
        /// </summary>
        private const string CalendarIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 3h-1V1h-2v2H7V1H5v2H4c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 18H4V8h16v13z\"/>";
        private const string PlaceIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C8.13 2 5 5.13 5 9c0 5.25 7 13 7 13s7-7.75 7-13c0-3.87-3.13-7-7-7zm0 9.5c-1.38 0-2.5-1.12-2.5-2.5s1.12-2.5 2.5-2.5 2.5 1.12 2.5 2.5-1.12 2.5-2.5 2.5z\"/>";
        private const string GroupsIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.93,0.21-2.78,0.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.53-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>";
        private const string StatisticsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"11\" width=\"4\" x=\"4\" y=\"9\"/><rect height=\"7\" width=\"4\" x=\"16\" y=\"13\"/><rect height=\"16\" width=\"4\" x=\"10\" y=\"4\"/></g></g>";
        private const string VideoIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M21 3H3c-1.11 0-2 .89-2 2v12c0 1.1.89 2 2 2h5v2h8v-2h5c1.1 0 1.99-.9 1.99-2L23 5c0-1.11-.9-2-2-2zm0 14H3V5h18v12zm-5-6l-7 4V7z\"/>";

        /// <summary>
        /// Marked required so the component cannot be created without a summary; every render
        /// helper reads it without a null check.
        /// </summary>
        [Parameter]
        public required TournamentSummaryDto Summary { get; set; }

        /// <summary>
        /// Any "&lt;0&gt;" in the template is replaced with the tournament Id; an empty template
        /// yields an empty href.
        /// </summary>
        [Parameter]
        public string TournamentUrlTemplate { get; set; } = "";

        [Parameter]
        public string VideosUrlTemplate { get; set; } = "";

        [Parameter]
        public string CardClass { get; set; } = "";

        /// <summary>
        /// Replace substitutes every occurrence, so a template such as "/t/&lt;0&gt;" with Id 42
        /// gives "/t/42".
        /// </summary>
        private string TournamentUrl => TournamentUrlTemplate.Replace("<0>", Summary.Tournament.Id.ToString());
        private string VideosUrl => VideosUrlTemplate.Replace("<0>", Summary.Tournament.Id.ToString());

        /// <summary>
        /// Section order here is the visual order on the card; each helper receives a distinct
        /// top-level sequence number from 5 to 16.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // CardClass is appended after the fixed classes, so callers can add their own styling;
            // an empty value leaves only a trailing space.
            builder.AddAttribute(1, "class", "tournament-card-combined variant-1 " + CardClass);
            // These markup strings only reproduce the whitespace a Razor template would emit
            // between elements.
            builder.AddMarkupContent(2, "<div class=\"glass-overlay\"></div>\n    ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-content");

            RenderTopSection(builder, 5);
            builder.AddMarkupContent(6, "\n\n        ");
            RenderTitle(builder, 7);
            builder.AddMarkupContent(8, "\n\n        ");
            RenderInfoChips(builder, 9);
            builder.AddMarkupContent(10, "\n\n        ");
            // The winners and win stats sections sit next to each other with no whitespace markup
            // between them.
            RenderWinners(builder, 11);
            RenderWinStats(builder, 12);
            builder.AddMarkupContent(13, "\n\n        ");
            RenderBottomStats(builder, 14);
            builder.AddMarkupContent(15, "\n\n        ");
            RenderActionButtons(builder, 16);

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderTopSection(RenderTreeBuilder builder, int sequence)
        {
            // Opening a region gives the helper its own sequence space, so the numbers inside
            // start again at 0.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "top-section");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "status-badge");
            builder.OpenComponent<TournamentStatusComponent>(4);
            builder.AddComponentParameter(5, "Status", Summary.Tournament.Status);
            builder.AddComponentParameter(6, "Organization", Summary.Tournament.Org);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(7, "\n            ");
            builder.OpenComponent<MudImage>(8);
            // The organization logo is derived from the tournament's Url, the same value the title
            // link uses as its target.
            builder.AddComponentParameter(9, "Src", MafiaHelpers.GetOrganizationLogo(Summary.Tournament.Url));
            builder.AddComponentParameter(10, "Width", (int?)40);
            builder.AddComponentParameter(11, "Height", (int?)40);
            builder.AddComponentParameter(12, "Class", "org-logo-glass");
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderTitle(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudLink>(0);
            builder.AddComponentParameter(1, "Href", Summary.Tournament.Url);
            builder.AddComponentParameter(2, "Target", "_blank");
            builder.AddComponentParameter(3, "Underline", Underline.None);
            builder.AddComponentParameter(4, "Class", "title-link");
            // ChildContent is passed as a nested RenderFragment, whose builder has its own
            // sequence numbering starting at 0.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<MudText>(0);
                link.AddComponentParameter(1, "Typo", Typo.h6);
                link.AddComponentParameter(2, "Class", "tournament-title-glass");
                // The tournament name is added as text content, so the renderer escapes it rather
                // than treating it as markup.
                link.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, Summary.Tournament.Name)));
                link.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderInfoChips(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "info-chips");

            // A missing date turns into null content for the chip; any date present is formatted
            // day.month.year.
            RenderChip(builder, 2, CalendarIcon, Summary.Tournament.Date?.ToString("dd.MM.yyyy"));
            builder.AddMarkupContent(3, "\n            ");
            RenderChip(builder, 4, PlaceIcon, Summary.Tournament.CityCode);
            builder.AddMarkupContent(5, "\n            ");
            // RenderChip takes object content, so the member count is passed as it is and
            // formatted by AddContent.
            RenderChip(builder, 6, GroupsIcon, Summary.Tournament.MembersCount);

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static helper shared by the three info chips; the caller picks a distinct sequence for
        /// each chip's region.
        /// </summary>
        private static void RenderChip(RenderTreeBuilder builder, int sequence, string icon, object? content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "chip");
            builder.OpenComponent<MudIcon>(2);
            builder.AddComponentParameter(3, "Icon", icon);
            builder.AddComponentParameter(4, "Size", Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n                ");
            builder.OpenElement(6, "span");
            builder.AddContent(7, content);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Lists at most three entries from Summary.Places; with fewer places, fewer winner items
        /// are rendered.
        /// </summary>
        private void RenderWinners(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "winners-section");

            // Places are sorted by ascending Value, so place 1 comes first; OrderBy is stable, so
            // tied values keep their original order.
            foreach (var result in Summary.Places.OrderBy(place => place.Value).Take(3))
            {
                // Value is a double, so only exact 1, 2 or 3 gets a medal class; any other value
                // leaves the class empty.
                var placeClass = result.Value switch
                {
                    1d => "gold",
                    2d => "silver",
                    3d => "bronze",
                    _ => ""
                };

                // Every loop iteration reuses the same sequence numbers 2 to 11 without keys, so
                // the renderer matches items by position.
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "winner-item " + placeClass);
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", "place-number");
                builder.AddContent(6, result.Value);
                builder.CloseElement();
                builder.AddMarkupContent(7, "\n                    ");
                builder.OpenComponent<PlayerAvatarComponent>(8);
                builder.AddComponentParameter(9, "OpponentPlayer", result.Player);
                builder.AddComponentParameter(10, "Size", Size.Large);
                builder.AddComponentParameter(11, "ShowPlayerName", true);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderWinStats(RenderTreeBuilder builder, int sequence)
        {
            var totalGames = Summary.TotalGames;
            // Both shares divide by TotalGames independently, so they add up to 100 only if the
            // two win counts sum to TotalGames. With 10 games and 6 citizen wins the share is 60;
            // with zero games both shares become 0 and the division is skipped.
            var citizenPercent = totalGames > 0 ? (double)Summary.TotalCitizenWins / totalGames * 100d : 0d;
            var mafiaPercent = totalGames > 0 ? (double)Summary.TotalMafiaWins / totalGames * 100d : 0d;

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "win-stats-glass");
            builder.AddMarkupContent(2, "<div class=\"win-label\">Победы команд</div>\n            ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "win-bar");

            // Citizen wins use the red portion and mafia wins the black portion of the bar.
            RenderWinPortion(builder, 5, "red-portion", Summary.TotalCitizenWins, citizenPercent);
            builder.AddMarkupContent(6, "\n                ");
            RenderWinPortion(builder, 7, "black-portion", Summary.TotalMafiaWins, mafiaPercent);

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Takes wins as object so the count is written through AddContent without formatting here.
        /// </summary>
        private static void RenderWinPortion(RenderTreeBuilder builder, int sequence, string cssClass, object? wins, double percent)
        {
            // F0 rounds to a whole number, so 2 of 3 games gives 66.67 and becomes "67"; the
            // invariant culture keeps the text valid as a CSS width in any UI culture.
            var percentText = percent.ToString("F0", CultureInfo.InvariantCulture);

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            // The same rounded text drives both the bar width and the label, so the bar always
            // matches the number shown.
            builder.AddAttribute(2, "style", "width: " + percentText + "%;");
            builder.OpenElement(3, "span");
            builder.AddContent(4, wins);
            builder.AddContent(5, " (");
            builder.AddContent(6, percentText);
            builder.AddContent(7, "%)");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderBottomStats(RenderTreeBuilder builder, int sequence)
        {
            // A missing MatchQuality falls back to the default value of its type before being
            // mapped to a quality level.
            var matchQuality = Summary.Tournament.MatchQuality.GetValueOrDefault();
            var quality = CommonMafiaExtensions.GetEnumOfTournamentQuality(matchQuality);
            // The quality enum name in lower case becomes part of a CSS class, so renaming an enum
            // member changes the styling hook.
            var balanceClass = "balance-value balance-" + quality.ToString().ToLowerInvariant();

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bottom-stats-glass");

            // Interpolation formats AverageElo with the current culture and no decimals.
            RenderStat(builder, 2, "Средний Elo", "stat-value", $"{Summary.AverageElo:F0}");
            builder.AddMarkupContent(3, "\n            ");
            // The balance value gets both the generic stat-value class and the quality-specific
            // class built above.
            RenderStat(builder, 4, "Баланс состава", "stat-value " + balanceClass, CommonMafiaExtensions.GetTournamentQualityText(matchQuality));

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static helper for one label and value pair; a null value passes null content to the
        /// value span.
        /// </summary>
        private static void RenderStat(RenderTreeBuilder builder, int sequence, string label, string valueClass, string? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "stat-glass");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "stat-label");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.AddMarkupContent(5, "\n                ");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", valueClass);
            builder.AddContent(8, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Both buttons point at template-derived URLs, so an empty template gives a button with an
        /// empty href.
        /// </summary>
        private void RenderActionButtons(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "action-buttons");

            RenderActionButton(builder, 2, "action-primary", StatisticsIcon, TournamentUrl, "Статистика");
            builder.AddMarkupContent(3, "\n            ");
            RenderActionButton(builder, 4, "action-secondary", VideoIcon, VideosUrl, "Видео");

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one MudButton as a link that opens in a new tab; the icon goes to StartIcon so
        /// it appears before the text.
        /// </summary>
        private static void RenderActionButton(RenderTreeBuilder builder, int sequence, string cssClass, string icon, string href, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Class", cssClass);
            builder.AddComponentParameter(2, "Variant", Variant.Text);
            builder.AddComponentParameter(3, "Size", Size.Small);
            builder.AddComponentParameter(4, "StartIcon", icon);
            builder.AddComponentParameter(5, "Href", href);
            builder.AddComponentParameter(6, "Target", "_blank");
            // The button text is supplied as a ChildContent fragment whose own sequence numbering
            // starts at 0.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
