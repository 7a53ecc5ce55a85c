/*
 * Renders a leaderboard of pairwise-comparison results as a Blazor component, building its markup
 * by hand in BuildRenderTree. Nothing is rendered until LastRankedAtUtc is set. When it is set, a
 * header with the update time comes first, then either an empty-state message or one row per
 * visible entry. TopLimit can cut the list short, and a note appears when it does. Every element
 * carries the same scope attribute, including spans written as raw markup strings, so that scoped
 * styles match them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.WebUI.Pages;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Pairwise
{
    /// <summary>
    /// Each helper uses its own fixed sequence numbers, and no two helpers share a range. A helper
    /// called repeatedly, such as RenderEntry once per row, reuses the same numbers on every call.
    /// New frames need numbers that do not collide with any existing range.
    /// </summary>
    public class PairwiseLeaderboard : BaseViewComponent
    {
        /// <summary>
        /// Multiplier that turns the wins-to-comparisons ratio into a whole percentage in
        /// RenderEntry.
        /// </summary>
        private const int PercentBase = 100;
        /// <summary>
        /// Compared with entry.Rank, not the row's position in the list, to pick the medal row
        /// modifier.
        /// </summary>
        private const int GoldRank = 1;
        private const int SilverRank = 2;
        private const int BronzeRank = 3;

        /// <summary>
        /// Added as a valueless attribute on every element, and written directly into the raw
        /// markup spans.
        /// </summary>
        private const string ScopeAttribute = "b-ihaom2btdw";
        /// <summary>
        /// Shown in place of a missing player name or a missing display rating.
        /// </summary>
        private const string EmptyValue = "—";

        /// <summary>
        /// SVG markup passed straight to MudIcon.Icon. It is used beside the update time in the
        /// header.
        /// </summary>
        private const string ClockIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zM12 20c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/><path d=\"M12.5 7H11v6l5.25 3.15.75-1.23-4.5-2.67z\"/>";
        /// <summary>
        /// SVG markup passed to MudIcon.Icon, both in the empty state and in the limit note.
        /// </summary>
        private const string LeaderboardIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M7.5,21H2V9h5.5V21z M14.75,3h-5.5v18h5.5V3z M22,11h-5.5v10H22V11z\"/></g>";

        /// <summary>
        /// Rendered in the order given; nothing here sorts or re-ranks the entries.
        /// </summary>
        [Parameter, EditorRequired]
        public List<PairwiseLeaderboardEntryDto> Entries { get; set; } = new();

        /// <summary>
        /// Also acts as the render switch: while null, BuildRenderTree emits nothing, even if
        /// Entries has items.
        /// </summary>
        [Parameter]
        public DateTime? LastRankedAtUtc { get; set; }

        /// <summary>
        /// Null, zero or negative means no limit, and so does a value at or above the entry count.
        /// </summary>
        [Parameter]
        public int? TopLimit { get; set; }

        /// <summary>
        /// Example: TopLimit 10 with 25 entries gives true. TopLimit 25 with 25 entries, or
        /// TopLimit 0, gives false, and all entries are shown.
        /// </summary>
        private bool IsLimited => TopLimit.HasValue && TopLimit.Value > 0 && TopLimit.Value < Entries.Count;

        /// <summary>
        /// The null-forgiving access is safe only because IsLimited has already confirmed that
        /// TopLimit has a value.
        /// </summary>
        private IEnumerable<PairwiseLeaderboardEntryDto> VisibleEntries => IsLimited
            ? Entries.Take(TopLimit!.Value)
            : Entries;

        /// <summary>
        /// Example: rank 2 yields "pairwise-leaderboard__row pairwise-leaderboard__row--silver".
        /// Rank 4 or higher yields only the base class.
        /// </summary>
        private string BuildRowClass(int rank)
        {
            var modifier = rank switch
            {
                GoldRank => " pairwise-leaderboard__row--gold",
                SilverRank => " pairwise-leaderboard__row--silver",
                BronzeRank => " pairwise-leaderboard__row--bronze",
                _ => string.Empty
            };

            return $"pairwise-leaderboard__row{modifier}";
        }

        /// <summary>
        /// Opens two nested divs, fills them through the helpers, then closes both. The two
        /// CloseElement calls at the end must stay paired with these two opens.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without a ranking time there is nothing to show, so the whole component renders
            // empty.
            if (!LastRankedAtUtc.HasValue)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pairwise-leaderboard-root");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "pairwise-leaderboard");
            builder.AddAttribute(5, ScopeAttribute);

            RenderHeader(builder, LastRankedAtUtc.Value);

            // An empty list shows the placeholder message. It never shows an empty list container
            // or the limit note.
            if (Entries.Count == 0)
            {
                RenderEmptyState(builder);
            }
            else
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "pairwise-leaderboard__list");
                builder.AddAttribute(28, ScopeAttribute);
                foreach (var entry in VisibleEntries)
                {
                    RenderEntry(builder, entry);
                }
                builder.CloseElement();

                // The note goes after the list container is closed, so it sits outside the list.
                if (IsLimited)
                {
                    RenderLimitNote(builder);
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// DateTime.ToLocalTime treats a value of unspecified kind as UTC. The printed time
        /// therefore follows the time zone of the process running the component, formatted like
        /// "05.03.2024 14:07".
        /// </summary>
        private static void RenderHeader(RenderTreeBuilder builder, DateTime lastRankedAtUtc)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "pairwise-leaderboard__header");
            builder.AddAttribute(8, ScopeAttribute);
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "pairwise-leaderboard__updated");
            builder.AddAttribute(11, ScopeAttribute);
            builder.OpenComponent<MudIcon>(12);
            builder.AddComponentParameter(13, nameof(MudIcon.Icon), ClockIcon);
            builder.AddComponentParameter(14, nameof(MudIcon.Size), Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(15, " Обновлено: ");
            builder.AddContent(16, lastRankedAtUtc.ToLocalTime().ToString("dd.MM.yyyy HH:mm"));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows a large info-coloured icon above a fixed message saying there is no rating data
        /// yet.
        /// </summary>
        private static void RenderEmptyState(RenderTreeBuilder builder)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "pairwise-leaderboard__empty");
            builder.AddAttribute(19, ScopeAttribute);
            builder.OpenComponent<MudIcon>(20);
            builder.AddComponentParameter(21, nameof(MudIcon.Icon), LeaderboardIcon);
            builder.AddComponentParameter(22, nameof(MudIcon.Size), Size.Large);
            builder.AddComponentParameter(23, nameof(MudIcon.Color), Color.Info);
            builder.CloseComponent();
            builder.AddMarkupContent(24, " ");
            builder.AddMarkupContent(25, $"<span {ScopeAttribute}>Пока нет данных для рейтинга</span>");
            builder.CloseElement();
        }

        /// <summary>
        /// Works out the name, initial, border class and win/loss figures first. It then emits one
        /// row: position, avatar link, info block with meta items, and rating.
        /// </summary>
        private void RenderEntry(RenderTreeBuilder builder, PairwiseLeaderboardEntryDto entry)
        {
            var player = entry.Player;
            // A blank or whitespace-only name is treated as missing. That keeps the Trim and
            // Substring below safe, because a name that passes has at least one non-space
            // character.
            var hasName = !string.IsNullOrWhiteSpace(player.Name);
            var displayName = hasName ? player.Name : EmptyValue;
            // Example: " anna" trims to "anna" and gives "A". A missing name gives "?".
            var initial = hasName ? player.Name.Trim().Substring(0, 1).ToUpperInvariant() : "?";

            var borderVariant = player.PremiumAvatarBorderVariant;
            // Example: variant 3 gives "premium-avatar-border premium-border-3". Zero or a
            // negative value leaves the avatar with only its base class, plus a trailing space.
            var borderClass = borderVariant > 0 ? $"premium-avatar-border premium-border-{borderVariant}" : null;

            var wins = entry.WinsCount;
            // Clamped so the count never goes negative. Example: 5 wins in 4 comparisons shows 0
            // losses.
            var losses = Math.Max(0, entry.ComparisonsCount - entry.WinsCount);
            // Example: 7 wins in 9 comparisons gives 77.8, which rounds to 78. Math.Round's
            // default rounds halves to even, so 1 win in 8 gives 12.5, which becomes 12.
            var winRate = entry.ComparisonsCount > 0
                ? (int)Math.Round((double)PercentBase * entry.WinsCount / entry.ComparisonsCount)
                : 0;

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", BuildRowClass(entry.Rank));
            builder.AddAttribute(31, ScopeAttribute);

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "pairwise-leaderboard__position");
            builder.AddAttribute(34, ScopeAttribute);
            builder.AddContent(35, entry.Rank);
            builder.CloseElement();
            builder.AddMarkupContent(36, " ");

            builder.OpenElement(37, "a");
            builder.AddAttribute(38, "class", "pairwise-leaderboard__avatar-link");
            // The link always points to the player's global Elo page and opens in a new tab.
            builder.AddAttribute(39, "href", PageRoutes.BuildPlayerEloUrl(player.PlayerId, MafiaEloType.Global, null));
            builder.AddAttribute(40, "target", "_blank");
            builder.AddAttribute(41, "rel", "noopener noreferrer");
            builder.AddAttribute(42, "title", "Статистика игрока");
            builder.AddAttribute(43, ScopeAttribute);
            builder.OpenComponent<MudAvatar>(44);
            builder.AddComponentParameter(45, nameof(MudAvatar.Size), Size.Medium);
            builder.AddComponentParameter(46, nameof(MudAvatar.Class), "pairwise-leaderboard__avatar " + borderClass);
            // The fragment captures this entry's values so the avatar body can be rendered inside
            // MudAvatar. Its frames use the numbers from RenderAvatarContent.
            builder.AddComponentParameter(47, nameof(MudAvatar.ChildContent),
                (RenderFragment)(avatar => RenderAvatarContent(avatar, entry, displayName, initial)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(57, " ");

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "pairwise-leaderboard__info");
            builder.AddAttribute(60, ScopeAttribute);

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "pairwise-leaderboard__name");
            builder.AddAttribute(63, "title", displayName);
            builder.AddAttribute(64, ScopeAttribute);
            builder.AddContent(65, displayName);
            // Entries not marked reliable get an inline label saying the result is preliminary.
            if (!entry.IsReliable)
            {
                builder.AddMarkupContent(66, $"<span class=\"pairwise-leaderboard__preliminary\" {ScopeAttribute}>предварительно</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(67, " ");

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "pairwise-leaderboard__meta");
            builder.AddAttribute(70, ScopeAttribute);
            // The Elo rank and the current Elo are each shown only when present. The comparison
            // count is always shown.
            if (player.GlobalRank.HasValue)
            {
                builder.OpenElement(71, "span");
                builder.AddAttribute(72, "class", "pairwise-leaderboard__meta-item");
                builder.AddAttribute(73, ScopeAttribute);
                builder.AddMarkupContent(74, "Ело #");
                builder.AddContent(75, player.GlobalRank);
                builder.CloseElement();
            }
            if (player.CurrentElo.HasValue)
            {
                builder.OpenElement(76, "span");
                builder.AddAttribute(77, "class", "pairwise-leaderboard__meta-item");
                builder.AddAttribute(78, ScopeAttribute);
                // "F0" formatting rounds to a whole number under the current culture, so 1523.6
                // shows as "1524".
                builder.AddContent(79, player.CurrentElo.Value.ToString("F0"));
                builder.CloseElement();
            }
            builder.OpenElement(80, "span");
            builder.AddAttribute(81, "class", "pairwise-leaderboard__meta-item");
            builder.AddAttribute(82, ScopeAttribute);
            builder.AddContent(83, entry.ComparisonsCount);
            builder.AddMarkupContent(84, " сравнений");
            builder.CloseElement();
            // The win-loss record and the win rate appear only once at least one comparison
            // exists, matching the zero case of winRate.
            if (entry.ComparisonsCount > 0)
            {
                builder.OpenElement(85, "span");
                builder.AddAttribute(86, "class", "pairwise-leaderboard__winrate");
                builder.AddAttribute(87, "title", $"{wins} побед, {losses} поражений");
                builder.AddAttribute(88, ScopeAttribute);
                builder.OpenElement(89, "span");
                builder.AddAttribute(90, "class", "pairwise-leaderboard__record");
                builder.AddAttribute(91, ScopeAttribute);
                builder.AddContent(92, wins);
                builder.AddMarkupContent(93, "–");
                builder.AddContent(94, losses);
                builder.CloseElement();
                builder.AddMarkupContent(95, " ");
                builder.OpenElement(96, "b");
                builder.AddAttribute(97, ScopeAttribute);
                builder.AddContent(98, winRate);
                builder.AddMarkupContent(99, "% побед");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(100, " ");

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "pairwise-leaderboard__rating");
            builder.AddAttribute(103, ScopeAttribute);
            builder.OpenElement(104, "span");
            builder.AddAttribute(105, "class", "pairwise-leaderboard__rating-value");
            builder.AddAttribute(106, ScopeAttribute);
            // A missing rating shows the dash.
            builder.AddContent(107, entry.DisplayRating.HasValue ? entry.DisplayRating.Value.ToString("F0") : EmptyValue);
            builder.CloseElement();
            builder.AddMarkupContent(108, " ");
            builder.AddMarkupContent(109, $"<span class=\"pairwise-leaderboard__rating-label\" {ScopeAttribute}>рейтинг</span>");
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Prefers the player's image, loaded lazily, and falls back to a span holding the initial
        /// when no avatar URL is set.
        /// </summary>
        private static void RenderAvatarContent(RenderTreeBuilder builder, PairwiseLeaderboardEntryDto entry, string displayName, string initial)
        {
            if (!string.IsNullOrWhiteSpace(entry.Player.AvatarUrl))
            {
                builder.OpenComponent<MudImage>(48);
                builder.AddComponentParameter(49, nameof(MudImage.Src), entry.Player.AvatarUrl);
                builder.AddComponentParameter(50, nameof(MudImage.Alt), displayName);
                builder.AddComponentParameter(51, nameof(MudImage.Class), "z-1");
                builder.AddComponentParameter(52, nameof(MudImage.UserAttributes), new Dictionary<string, object> { { "loading", "lazy" } });
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(53, "span");
            builder.AddAttribute(54, "class", "pairwise-leaderboard__avatar-initial");
            builder.AddAttribute(55, ScopeAttribute);
            builder.AddContent(56, initial);
            builder.CloseElement();
        }

        /// <summary>
        /// Called only when IsLimited is true, so the printed TopLimit is positive and smaller than
        /// the entry count.
        /// </summary>
        private void RenderLimitNote(RenderTreeBuilder builder)
        {
            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "pairwise-leaderboard__limit-note");
            builder.AddAttribute(112, ScopeAttribute);
            builder.OpenComponent<MudIcon>(113);
            builder.AddComponentParameter(114, nameof(MudIcon.Icon), LeaderboardIcon);
            builder.AddComponentParameter(115, nameof(MudIcon.Size), Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(116, " ");
            builder.OpenElement(117, "span");
            builder.AddAttribute(118, ScopeAttribute);
            builder.AddMarkupContent(119, "Показаны только первые ");
            builder.AddContent(120, TopLimit);
            builder.AddMarkupContent(121, " мест рейтинга.");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
