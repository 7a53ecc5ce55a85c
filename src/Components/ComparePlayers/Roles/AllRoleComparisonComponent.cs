/*
 * Renders a side-by-side comparison of two players' statistics across all roles, inside a grid
 * with a narrow summary card and a wide details area. BuildRenderTree lays out the grid and hands
 * each cell to a render method. The summary card has two parts: a header that shows each player's
 * game count, and a body that puts each player's name and win-rate link on either side of one dual
 * progress icon. The details cell passes both players' statistics, names, search URLs and the
 * global benchmark values on to ReusableCompareRoleStatisticsComponent. Every data value is read
 * from members inherited from the base comparison component during rendering.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

/// <summary>
/// Renders the all-roles variant of the role comparison, typed to AllRolesGlobalStatisticsDto as
/// its global benchmark source.
/// </summary>
public class AllRoleComparisonComponent : BaseCompareRoleStatisticsComponent<AllRolesGlobalStatisticsDto>
{
    /// <summary>
    /// SVG path markup that is passed as RoleProgressIcon's Icon parameter rather than a file or
    /// URL.
    /// </summary>
    private const string AllRolesIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>";

    [Inject]
    private ICssResolverService CssResolver { get; set; } = null!;

    /// <summary>
    /// Sequence numbers are hard-coded literals so they stay constant between renders, which lets
    /// Blazor's diff match frames. They only need to be unique within each builder, and each nested
    /// RenderFragment has its own builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "role-grid all-roles-grid");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudGrid>(3);
            paper.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
            {
                // In the 12-column MudBlazor grid, xs 12 stacks both cells at full width on small
                // screens. From md upward the summary takes 2 columns and the details take the
                // remaining 10.
                grid.OpenComponent<MudItem>(5);
                grid.AddComponentParameter(6, "xs", 12);
                grid.AddComponentParameter(7, "md", 2);
                // The method group is cast to RenderFragment so RenderSummaryCard runs when
                // MudItem renders its child content, with a fresh builder starting at sequence 0.
                grid.AddAttribute(8, "ChildContent", (RenderFragment)RenderSummaryCard);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(9);
                grid.AddComponentParameter(10, "xs", 12);
                grid.AddComponentParameter(11, "md", 10);
                grid.AddComponentParameter(12, "Class", "d-flex align-items-center");
                grid.AddAttribute(13, "ChildContent", (RenderFragment)RenderDetails);
                grid.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderSummaryCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Class", "roles-card h-100 roles-gradient-bridge all-roles-gradient-bridge");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(3);
            card.AddComponentParameter(4, "Class", "roles-card-header all-roles-card-header px-lg-3 px-6 py-2");
            card.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardHeader);
            card.CloseComponent();

            card.OpenComponent<MudCardContent>(6);
            card.AddComponentParameter(7, "Class", "roles-card-content all-roles-card-content");
            card.AddAttribute(8, "ChildContent", (RenderFragment)RenderCardContent);
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        // A single row with SpaceBetween pushes the title to the left edge and the stacked game
        // counts to the right edge.
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudText>(5);
            header.AddComponentParameter(6, "Typo", Typo.h5);
            header.AddComponentParameter(7, "Class", "roles-header-title-text");
            header.AddAttribute(8, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(9, "Все роли")));
            header.CloseComponent();

            header.OpenComponent<MudStack>(10);
            header.AddComponentParameter(11, "Spacing", 0);
            // The two counts sit one above the other with zero spacing and are right-aligned by
            // AlignItems.End.
            header.AddComponentParameter(12, "AlignItems", (AlignItems?)AlignItems.End);
            header.AddAttribute(13, "ChildContent", (RenderFragment)(counts =>
            {
                // RenderGamesCount emits sequence numbers 0 to 5 into this same builder. Each
                // OpenRegion gives one call its own numbering scope, so the two calls don't
                // collide with each other or with numbers 5 to 13 here.
                counts.OpenRegion(14);
                RenderGamesCount(counts, Statistics1, "roles-header-games-text roles-compare-player1-text");
                counts.CloseRegion();

                counts.OpenRegion(15);
                RenderGamesCount(counts, Statistics2, "roles-header-games-text roles-compare-player2-text");
                counts.CloseRegion();
            }));
            header.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Writes a player's game count as button-styled text in the given colour class. With N0 under
    /// an en-US culture, 1234 renders as "1,234" followed by the literal suffix; the separator
    /// follows the current culture.
    /// </summary>
    private static void RenderGamesCount(RenderTreeBuilder builder, IndividualPlayerRoleStatisticsDto statistics, string textClass)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.button);
        builder.AddComponentParameter(2, "Class", textClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
        {
            text.AddContent(4, $"{statistics.GamesCount:N0}");
            text.AddMarkupContent(5, " игр");
        }));
        builder.CloseComponent();
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        // Lays out player 1's column, the shared progress icon and player 2's column in that
        // order, spread across the row.
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(4, "Spacing", 2);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenRegion(6);
            RenderPlayerColumn(content, Player1Name, Statistics1, BaseSearchGamesUrl1, "roles-compare-player1-text");
            content.CloseRegion();

            // One icon shows both win rates as two progress values, coloured by the player 1 and
            // player 2 accent CSS variables. Statistics2.WinRate is cast to double? to match the
            // nullable second value, and Size is passed as int?.
            content.OpenComponent<RoleProgressIcon>(7);
            content.AddComponentParameter(8, "Icon", AllRolesIcon);
            content.AddComponentParameter(9, "ProgressValue", Statistics1.WinRate);
            content.AddComponentParameter(10, "ProgressValue2", (double?)Statistics2.WinRate);
            content.AddComponentParameter(11, "ProgressColor", "var(--roles-compare-player1-accent-color)");
            content.AddComponentParameter(12, "ProgressColor2", "var(--roles-compare-player2-accent-color)");
            content.AddComponentParameter(13, "IconColor", "var(--all-roles-primary-color)");
            content.AddComponentParameter(14, "Size", (int?)50);
            content.CloseComponent();

            content.OpenRegion(15);
            RenderPlayerColumn(content, Player2Name, Statistics2, BaseSearchGamesUrl2, "roles-compare-player2-text");
            content.CloseRegion();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one player's column: the name as button text above a link that shows the win rate.
    /// The same textClass colours both, so each column takes its player's colour.
    /// </summary>
    private static void RenderPlayerColumn(RenderTreeBuilder builder, string playerName,
        IndividualPlayerRoleStatisticsDto statistics, string baseSearchGamesUrl, string textClass)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 0);
        builder.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<MudText>(4);
            column.AddComponentParameter(5, "Typo", Typo.button);
            column.AddComponentParameter(6, "Class", textClass);
            column.AddAttribute(7, "ChildContent", (RenderFragment)(name => name.AddContent(8, playerName)));
            column.CloseComponent();

            column.OpenComponent<MudLink>(9);
            // The link target depends only on the player's base search URL, because every other
            // argument to BuildSearchGamesUrl is fixed here. Target _blank opens it in a new
            // browser tab or window.
            column.AddComponentParameter(10, "Href",
                PageRoutes.BuildSearchGamesUrl(baseSearchGamesUrl, null, new List<MafiaRolesEnum>(), 0, true, null, null, null));
            column.AddComponentParameter(11, "Target", "_blank");
            column.AddAttribute(12, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<MudText>(13);
                link.AddComponentParameter(14, "Typo", Typo.h6);
                link.AddComponentParameter(15, "Class", textClass);
                link.AddAttribute(16, "ChildContent", (RenderFragment)(winRate =>
                {
                    // WinRate is shown unscaled with one decimal, so 53.46 becomes "WR 53.5", and
                    // the "%" is added as a separate text node to give "WR 53.5%". The decimal
                    // separator from F1 follows the current culture.
                    winRate.AddContent(17, "WR " + statistics.WinRate.ToString("F1"));
                    winRate.AddContent(18, "%");
                }));
                link.CloseComponent();
            }));
            column.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Passes everything to the reusable comparison component, mapping each benchmark field by
    /// parameter name. A misspelled name string is only caught at render time, when parameter
    /// assignment fails.
    /// </summary>
    private void RenderDetails(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ReusableCompareRoleStatisticsComponent>(0);
        builder.AddComponentParameter(1, "Statistics1", Statistics1);
        builder.AddComponentParameter(2, "Statistics2", Statistics2);
        builder.AddComponentParameter(3, "Player1Name", Player1Name);
        builder.AddComponentParameter(4, "Player2Name", Player2Name);
        // When GlobalStatistics is null, the null-conditional access passes null for every
        // benchmark from here through SheriffKillRateGlobalStatistics, instead of throwing.
        builder.AddComponentParameter(5, "WinRateGlobalStatistics", GlobalStatistics?.WinRateGlobalStatistics);
        builder.AddComponentParameter(6, "WinRateFirstBloodGlobalStatistics", GlobalStatistics?.WinRateFirstBloodGlobalStatistics);
        builder.AddComponentParameter(7, "WinRateNotFirstBloodGlobalStatistics", GlobalStatistics?.WinRateNotFirstBloodGlobalStatistics);
        builder.AddComponentParameter(8, "GamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(9, "GamesWithHighAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithHighAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(10, "WinGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.WinGamesWithAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(11, "LostGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.LostGamesWithAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(12, "GamesWithNegativePointsRateGlobalStatistics", GlobalStatistics?.GamesWithNegativePointsRateGlobalStatistics);
        builder.AddComponentParameter(13, "FirstBloodGlobalStatistics", GlobalStatistics?.FirstBloodGlobalStatistics);
        builder.AddComponentParameter(14, "LxGlobalStatistics", GlobalStatistics?.LxGlobalStatistics);
        builder.AddComponentParameter(15, "SheriffKillRateGlobalStatistics", GlobalStatistics?.SheriffKillRateGlobalStatistics);
        // The average add-points benchmarks come from the org-specific inherited members rather
        // than from GlobalStatistics, so a null GlobalStatistics does not clear them.
        builder.AddComponentParameter(16, "AverageAddPointsGlobalStatistics", AverageAddPointsStatisticsForSelectedOrg);
        builder.AddComponentParameter(17, "AverageAddPointsFirstBloodGlobalStatistics", AverageAddPointsFirstBloodStatisticsForSelectedOrg);
        builder.AddComponentParameter(18, "AverageAddPointsNotFirstBloodGlobalStatistics", AverageAddPointsNotFirstBloodStatisticsForSelectedOrg);
        builder.AddComponentParameter(19, "AverageAddPointsWinGlobalStatistics", AverageAddPointsWinStatisticsForSelectedOrg);
        builder.AddComponentParameter(20, "AverageAddPointsLostGlobalStatistics", AverageAddPointsLostStatisticsForSelectedOrg);
        builder.AddComponentParameter(21, "BaseSearchGamesUrl1", BaseSearchGamesUrl1);
        builder.AddComponentParameter(22, "BaseSearchGamesUrl2", BaseSearchGamesUrl2);
        builder.CloseComponent();
    }
}
