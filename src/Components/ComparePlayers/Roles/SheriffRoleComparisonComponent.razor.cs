/*
 * Renders a side-by-side comparison of two players' Sheriff role statistics by building the Blazor
 * render tree by hand. BuildRenderTree lays out a paper holding a two-item grid. One item is a
 * summary card built by BuildRoleCard. The other is a detailed comparison that BuildComparison
 * hands to ReusableCompareRoleStatisticsComponent. Player names, per-player statistics, search
 * URLs and the global and organisation figures all come from the base class and are read on every
 * render, so they must be set before rendering. The static helpers BuildGamesCount and
 * BuildPlayerColumn are each emitted once per player inside their own region.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.WebUI.Extensions;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles
{
    /// <summary>
    /// Sheriff variant of the role comparison; the type argument SheriffGlobalStatisticsDto is the
    /// global statistics shape handed to the base class, whose fields BuildComparison forwards.
    /// </summary>
    public class SheriffRoleComparisonComponent : BaseCompareRoleStatisticsComponent<SheriffGlobalStatisticsDto>
    {
        /// <summary>
        /// SVG markup passed unchanged as the Icon parameter of RoleProgressIcon; it contains only
        /// path elements, with no enclosing svg element.
        /// </summary>
        private const string SheriffIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>";

        [Inject]
        private ICssResolverService CssResolver { get; set; } = null!;

        /// <summary>
        /// Sequence numbers are literal constants tied to each source position so Blazor's diff can
        /// match frames between renders. They must stay unique within each builder, including
        /// inside every nested fragment lambda, and should not be computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "role-grid sheriff-role-grid");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudGrid>(3);
                paper.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(5);
                    // On small screens xs 12 makes both items span the full 12-column row, so the
                    // card stacks above the comparison. From md up the card takes 2 columns and
                    // the comparison takes the remaining 10.
                    grid.AddComponentParameter(6, "xs", 12);
                    grid.AddComponentParameter(7, "md", 2);
                    // The method group is converted to a RenderFragment, so BuildRoleCard runs
                    // against the child builder, and its own sequence numbers starting at 0 do not
                    // clash with those here.
                    grid.AddAttribute(8, "ChildContent", (RenderFragment)BuildRoleCard);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(9);
                    grid.AddComponentParameter(10, "xs", 12);
                    grid.AddComponentParameter(11, "md", 10);
                    grid.AddComponentParameter(12, "Class", "d-flex align-items-center");
                    grid.AddAttribute(13, "ChildContent", (RenderFragment)BuildComparison);
                    grid.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the summary card. The header shows the title and both players' game counts
        /// stacked at the right. The body shows player 1's column, the shared win-rate icon and
        /// player 2's column in that left-to-right order.
        /// </summary>
        private void BuildRoleCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Class", "roles-card h-100 roles-gradient-bridge sheriff-role-gradient-bridge");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(3);
                card.AddComponentParameter(4, "Class", "roles-card-header sheriff-role-card-header px-lg-3 px-6 py-2");
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudStack>(6);
                    header.AddComponentParameter(7, "Row", true);
                    header.AddComponentParameter(8, "Justify", Justify.SpaceBetween);
                    header.AddComponentParameter(9, "AlignItems", AlignItems.Center);
                    header.AddAttribute(10, "ChildContent", (RenderFragment)(headerRow =>
                    {
                        headerRow.OpenComponent<MudText>(11);
                        headerRow.AddComponentParameter(12, "Typo", Typo.h5);
                        headerRow.AddComponentParameter(13, "Class", "roles-header-title-text");
                        // AddMarkupContent inserts the string as raw markup rather than escaped
                        // text, which is acceptable here because it is a fixed literal.
                        headerRow.AddAttribute(14, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(15, "Шериф")));
                        headerRow.CloseComponent();

                        headerRow.OpenComponent<MudStack>(16);
                        headerRow.AddComponentParameter(17, "Spacing", 0);
                        headerRow.AddComponentParameter(18, "AlignItems", AlignItems.End);
                        headerRow.AddAttribute(19, "ChildContent", (RenderFragment)(games =>
                        {
                            // Each call opens its own region at sequences 20 and 21. The helper's
                            // internal numbers 0 to 5 therefore repeat without colliding between
                            // the two players.
                            BuildGamesCount(games, 20, Statistics1, "roles-header-games-text roles-compare-player1-text");
                            BuildGamesCount(games, 21, Statistics2, "roles-header-games-text roles-compare-player2-text");
                        }));
                        headerRow.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(22);
                card.AddComponentParameter(23, "Class", "roles-card-content sheriff-role-card-content");
                card.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudStack>(25);
                    content.AddComponentParameter(26, "Row", true);
                    content.AddComponentParameter(27, "Justify", Justify.SpaceBetween);
                    content.AddComponentParameter(28, "AlignItems", AlignItems.Center);
                    content.AddComponentParameter(29, "Spacing", 2);
                    content.AddAttribute(30, "ChildContent", (RenderFragment)(contentRow =>
                    {
                        // Player 1 always sits to the left of the icon and player 2 to the right.
                        // The player1 and player2 CSS classes keep each side's text colour in line
                        // with its progress colour below.
                        BuildPlayerColumn(contentRow, 31, Player1Name, Statistics1, BaseSearchGamesUrl1, "roles-compare-player1-text");

                        contentRow.OpenComponent<RoleProgressIcon>(32);
                        contentRow.AddComponentParameter(33, "Icon", SheriffIcon);
                        // Both players' win rates drive one RoleProgressIcon. ProgressValue and
                        // ProgressColor belong to player 1, ProgressValue2 and ProgressColor2 to
                        // player 2, and the accent CSS variables match the text classes used in
                        // the columns.
                        contentRow.AddComponentParameter(34, "ProgressValue", Statistics1.WinRate);
                        contentRow.AddComponentParameter(35, "ProgressValue2", (double?)Statistics2.WinRate);
                        contentRow.AddComponentParameter(36, "ProgressColor", "var(--roles-compare-player1-accent-color)");
                        contentRow.AddComponentParameter(37, "ProgressColor2", "var(--roles-compare-player2-accent-color)");
                        contentRow.AddComponentParameter(38, "IconColor", "var(--sheriff-role-primary-color)");
                        contentRow.AddComponentParameter(39, "Size", (int?)50);
                        contentRow.CloseComponent();

                        BuildPlayerColumn(contentRow, 40, Player2Name, Statistics2, BaseSearchGamesUrl2, "roles-compare-player2-text");
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes one player's game count with the N0 format, which adds group separators and no
        /// decimals. For example, 1234 becomes "1,234" under an English culture, because the
        /// separator follows the current culture. The fixed suffix is then added as separate
        /// markup.
        /// </summary>
        private static void BuildGamesCount(RenderTreeBuilder builder, int sequence, IndividualPlayerRoleStatisticsDto statistics, string cssClass)
        {
            // The region gives this helper a private sequence space keyed by the caller's sequence
            // number, so the helper can be emitted more than once in one builder.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.button);
            builder.AddComponentParameter(2, "Class", cssClass);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(4, $"{statistics.GamesCount:N0}");
                text.AddMarkupContent(5, " игр");
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one player's column: the name, then a link that opens a games search and shows
        /// the player's Sheriff win rate. The sequence argument must differ between calls in the
        /// same builder, as the 31 and 40 passed by BuildRoleCard do.
        /// </summary>
        private static void BuildPlayerColumn(RenderTreeBuilder builder, int sequence, string playerName,
            IndividualPlayerRoleStatisticsDto statistics, string baseSearchGamesUrl, string cssClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<MudText>(4);
                column.AddComponentParameter(5, "Typo", Typo.button);
                column.AddComponentParameter(6, "Class", cssClass);
                column.AddAttribute(7, "ChildContent", (RenderFragment)(name => name.AddContent(8, playerName)));
                column.CloseComponent();

                // The role filter holds only Sheriff and is rebuilt every time this fragment
                // renders, so each player's link searches Sheriff games only, starting from that
                // player's base URL.
                var roles = new List<MafiaRolesEnum> { MafiaRolesEnum.Sheriff };
                column.OpenComponent<MudLink>(9);
                // The remaining arguments are passed exactly as shown, and Target _blank opens the
                // search in a new browser tab.
                column.AddComponentParameter(10, "Href",
                    PageRoutes.BuildSearchGamesUrl(baseSearchGamesUrl, null, roles, 0d, true, null, null, null));
                column.AddComponentParameter(11, "Target", "_blank");
                column.AddAttribute(12, "ChildContent", (RenderFragment)(link =>
                {
                    link.OpenComponent<MudText>(13);
                    link.AddComponentParameter(14, "Typo", Typo.h6);
                    link.AddComponentParameter(15, "Class", cssClass);
                    link.AddAttribute(16, "ChildContent", (RenderFragment)(winRate =>
                    {
                        // F1 keeps one decimal, so a WinRate of 57.28 renders as "WR 57.3%". The
                        // percent sign is appended without scaling, so WinRate must already be on
                        // a 0 to 100 scale; a fraction such as 0.5728 would show as "WR 0.6%".
                        winRate.AddContent(17, "WR " + statistics.WinRate.ToString("F1"));
                        winRate.AddContent(18, "%");
                    }));
                    link.CloseComponent();
                }));
                column.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Forwards everything the detailed comparison needs. When GlobalStatistics is null, the
        /// null-conditional reads pass null for every global parameter instead of throwing. The
        /// average add-points values come from the ForSelectedOrg properties even though the
        /// parameter names say Global.
        /// </summary>
        private void BuildComparison(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ReusableCompareRoleStatisticsComponent>(0);
            builder.AddComponentParameter(1, "Statistics1", Statistics1);
            builder.AddComponentParameter(2, "Statistics2", Statistics2);
            builder.AddComponentParameter(3, "Player1Name", Player1Name);
            builder.AddComponentParameter(4, "Player2Name", Player2Name);
            builder.AddComponentParameter(5, "WinRateGlobalStatistics", GlobalStatistics?.WinRateGlobalStatistics);
            builder.AddComponentParameter(6, "WinRateFirstBloodGlobalStatistics", GlobalStatistics?.WinRateFirstBloodGlobalStatistics);
            builder.AddComponentParameter(7, "WinRateNotFirstBloodGlobalStatistics", GlobalStatistics?.WinRateNotFirstBloodGlobalStatistics);
            builder.AddComponentParameter(8, "GamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithAddPointsRateGlobalStatistics);
            builder.AddComponentParameter(9, "GamesWithHighAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithHighAddPointsRateGlobalStatistics);
            builder.AddComponentParameter(10, "WinGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.WinGamesWithAddPointsRateGlobalStatistics);
            builder.AddComponentParameter(11, "LostGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.LostGamesWithAddPointsRateGlobalStatistics);
            builder.AddComponentParameter(12, "GamesWithNegativePointsRateGlobalStatistics", GlobalStatistics?.GamesWithNegativePointsRateGlobalStatistics);
            builder.AddComponentParameter(13, "LxGlobalStatistics", GlobalStatistics?.LxGlobalStatistics);
            builder.AddComponentParameter(14, "FirstBloodGlobalStatistics", GlobalStatistics?.FirstBloodGlobalStatistics);
            builder.AddComponentParameter(15, "AverageAddPointsGlobalStatistics", AverageAddPointsStatisticsForSelectedOrg);
            builder.AddComponentParameter(16, "AverageAddPointsFirstBloodGlobalStatistics", AverageAddPointsFirstBloodStatisticsForSelectedOrg);
            builder.AddComponentParameter(17, "AverageAddPointsNotFirstBloodGlobalStatistics", AverageAddPointsNotFirstBloodStatisticsForSelectedOrg);
            builder.AddComponentParameter(18, "AverageAddPointsWinGlobalStatistics", AverageAddPointsWinStatisticsForSelectedOrg);
            builder.AddComponentParameter(19, "AverageAddPointsLostGlobalStatistics", AverageAddPointsLostStatisticsForSelectedOrg);
            // Each player's base search URL is passed on separately, so the child can build
            // per-player search links of its own.
            builder.AddComponentParameter(20, "BaseSearchGamesUrl1", BaseSearchGamesUrl1);
            builder.AddComponentParameter(21, "BaseSearchGamesUrl2", BaseSearchGamesUrl2);
            builder.CloseComponent();
        }
    }
}
