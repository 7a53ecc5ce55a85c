/*
 * Renders a side-by-side comparison of two players' statistics in the Don role, building the
 * Blazor render tree in code rather than markup. The data comes from the generic base component:
 * both players' Don statistics, their names, their base search URLs, optional global statistics
 * and per-organisation averages. A paper holds a two-column grid. The narrow column is a card that
 * shows each player's game count, each player's win-rate link, and one progress icon that draws
 * both win rates. The wide column passes everything to ReusableCompareRoleStatisticsComponent,
 * which renders the detailed metrics.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using CalnoLix.WebUI.Services.Interfaces;


namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

public class DonRoleComparisonComponent : BaseCompareRoleStatisticsComponent<DonGlobalStatisticsDto>
{
    /// <summary>
    /// An SVG path element passed as the Icon parameter of RoleProgressIcon in RenderCardContent.
    /// </summary>
    private const string DonIconPath = "<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>";

    /// <summary>
    /// Set by the framework through [Inject] before rendering; default! only silences the nullable
    /// warning for the property initializer.
    /// </summary>
    [Inject] private ICssResolverService CssResolver { get; set; } = default!;

    /// <summary>
    /// Each nested RenderFragment lambda gets its own builder, so sequence numbers only need to be
    /// unique and constant within one lambda. That is why the numbers can skip ahead (5 to 104) and
    /// why PlayerColumn can start again at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "role-grid don-role-grid");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudGrid>(3);
            paper.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
            {
                // On the 12-column grid both items fill the full width at xs. From md up they
                // split 2 + 10 = 12, so the card and the details share one row.
                grid.OpenComponent<MudItem>(5);
                grid.AddComponentParameter(6, "xs", 12);
                grid.AddComponentParameter(7, "md", 2);
                // A method group cast to RenderFragment runs inside the item's own builder when
                // MudItem renders its child content.
                grid.AddAttribute(8, "ChildContent", (RenderFragment)RenderRoleCard);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(104);
                grid.AddComponentParameter(105, "xs", 12);
                grid.AddComponentParameter(106, "md", 10);
                grid.AddComponentParameter(107, "Class", "d-flex align-items-center");
                grid.AddAttribute(108, "ChildContent", (RenderFragment)RenderDetails);
                grid.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A card whose header holds the title and game counts and whose content holds the two win-rate
    /// columns around the icon. Each part is built by a separate method.
    /// </summary>
    private void RenderRoleCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(9);
        builder.AddComponentParameter(10, "Class", "roles-card h-100 roles-gradient-bridge don-role-gradient-bridge");
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(12);
            card.AddComponentParameter(13, "Class", "roles-card-header don-role-card-header px-lg-3 px-6 py-2");
            card.AddAttribute(14, "ChildContent", (RenderFragment)RenderCardHeader);
            card.CloseComponent();

            card.OpenComponent<MudCardContent>(44);
            card.AddComponentParameter(45, "Class", "roles-card-content don-role-card-content");
            card.AddAttribute(46, "ChildContent", (RenderFragment)RenderCardContent);
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out a row with the role title at the left and a right-aligned stack of two game counts,
    /// one per player, at the right.
    /// </summary>
    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(15);
        builder.AddComponentParameter(16, "Row", true);
        builder.AddComponentParameter(17, "Justify", Justify.SpaceBetween);
        builder.AddComponentParameter(18, "AlignItems", AlignItems.Center);
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudText>(20);
            header.AddComponentParameter(21, "Typo", Typo.h5);
            header.AddComponentParameter(22, "Class", "roles-header-title-text");
            header.AddAttribute(23, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(24, "Дон")));
            header.CloseComponent();

            header.OpenComponent<MudStack>(26);
            header.AddComponentParameter(27, "Spacing", 0);
            header.AddComponentParameter(28, "AlignItems", AlignItems.End);
            header.AddAttribute(29, "ChildContent", (RenderFragment)(games =>
            {
                games.OpenComponent<MudText>(30);
                games.AddComponentParameter(31, "Typo", Typo.caption);
                games.AddComponentParameter(32, "Class", "roles-header-games-text roles-compare-player1-text");
                games.AddAttribute(33, "ChildContent", (RenderFragment)(text =>
                {
                    // N0 gives thousands separators and no decimals under the current culture; for
                    // example, 1234 becomes "1,234" in en-US.
                    text.AddContent(34, $"{Statistics1.GamesCount:N0}");
                    // A fixed label suffix after the number, added as raw markup rather than
                    // encoded text.
                    text.AddMarkupContent(35, " игр");
                }));
                games.CloseComponent();

                games.OpenComponent<MudText>(37);
                games.AddComponentParameter(38, "Typo", Typo.caption);
                games.AddComponentParameter(39, "Class", "roles-header-games-text roles-compare-player2-text");
                games.AddAttribute(40, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(41, $"{Statistics2.GamesCount:N0}");
                    text.AddMarkupContent(42, " игр");
                }));
                games.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out a three-part row: player 1's column, the shared icon, then player 2's column.
    /// Columns are matched to players by the player1/player2 CSS classes and accent colour
    /// variables.
    /// </summary>
    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(47);
        builder.AddComponentParameter(48, "Row", true);
        builder.AddComponentParameter(49, "Justify", Justify.SpaceBetween);
        builder.AddComponentParameter(50, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(51, "Spacing", 2);
        builder.AddAttribute(52, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudStack>(53);
            content.AddComponentParameter(54, "Spacing", 0);
            content.AddComponentParameter(55, "AlignItems", AlignItems.Center);
            // PlayerColumn returns a closure over these arguments, so its values are captured when
            // this content fragment runs, not later.
            content.AddAttribute(56, "ChildContent", PlayerColumn(Player1Name, BaseSearchGamesUrl1, Statistics1.WinRate, "roles-compare-player1-text"));
            content.CloseComponent();

            content.OpenComponent<RoleProgressIcon>(74);
            content.AddComponentParameter(75, "Icon", DonIconPath);
            // The icon gets both win rates at once. The first player's rate uses ProgressColor and
            // the second player's rate uses ProgressColor2, so one ring-style graphic compares
            // both players.
            content.AddComponentParameter(76, "ProgressValue", Statistics1.WinRate);
            content.AddComponentParameter(77, "ProgressValue2", (double?)Statistics2.WinRate);
            content.AddComponentParameter(78, "ProgressColor", "var(--roles-compare-player1-accent-color)");
            content.AddComponentParameter(79, "ProgressColor2", "var(--roles-compare-player2-accent-color)");
            content.AddComponentParameter(80, "IconColor", "var(--don-role-primary-color)");
            content.AddComponentParameter(81, "Size", (int?)50);
            content.CloseComponent();

            content.OpenComponent<MudStack>(83);
            content.AddComponentParameter(84, "Spacing", 0);
            content.AddComponentParameter(85, "AlignItems", AlignItems.Center);
            content.AddAttribute(86, "ChildContent", PlayerColumn(Player2Name, BaseSearchGamesUrl2, Statistics2.WinRate, "roles-compare-player2-text"));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one player's column: the name as caption text, then the win rate as a link. The
    /// textClass argument colours both lines to match that player's side.
    /// </summary>
    private RenderFragment PlayerColumn(string playerName, string baseSearchGamesUrl, double winRate, string textClass) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.caption);
        builder.AddComponentParameter(2, "Class", textClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(name => name.AddContent(0, playerName)));
        builder.CloseComponent();

        builder.OpenComponent<MudLink>(4);
        // The link targets the game search built from this player's base URL, filtered to the Don
        // role list. Target "_blank" opens it in a new tab.
        builder.AddComponentParameter(5, "Href", PageRoutes.BuildSearchGamesUrl(baseSearchGamesUrl, null, new List<MafiaRolesEnum> { MafiaRolesEnum.Don }, 0d, true, null, null, null));
        builder.AddComponentParameter(6, "Target", "_blank");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(link =>
        {
            link.OpenComponent<MudText>(0);
            link.AddComponentParameter(1, "Typo", Typo.h6);
            link.AddComponentParameter(2, "Class", textClass);
            link.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
            {
                // F1 keeps one decimal under the current culture, and the value is printed as
                // given, not scaled. For example, 57.46 renders as "WR 57.5" followed by the
                // separate "%" node, which reads as "WR 57.5%".
                text.AddContent(0, "WR " + winRate.ToString("F1"));
                text.AddContent(1, "%");
            }));
            link.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Hands all comparison data to the reusable details component. The Don-specific card above
    /// only covers game counts and win rate.
    /// </summary>
    private void RenderDetails(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ReusableCompareRoleStatisticsComponent>(109);
        builder.AddComponentParameter(110, "Statistics1", Statistics1);
        builder.AddComponentParameter(111, "Statistics2", Statistics2);
        builder.AddComponentParameter(112, "Player1Name", Player1Name);
        builder.AddComponentParameter(113, "Player2Name", Player2Name);
        // The null-conditional access means that with no GlobalStatistics loaded, each of these
        // global parameters is passed as null instead of throwing. The child component then gets
        // no global benchmark for that metric.
        builder.AddComponentParameter(114, "WinRateGlobalStatistics", GlobalStatistics?.WinRateGlobalStatistics);
        builder.AddComponentParameter(115, "GamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(116, "GamesWithHighAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithHighAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(117, "WinGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.WinGamesWithAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(118, "LostGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.LostGamesWithAddPointsRateGlobalStatistics);
        builder.AddComponentParameter(119, "GamesWithNegativePointsRateGlobalStatistics", GlobalStatistics?.GamesWithNegativePointsRateGlobalStatistics);
        builder.AddComponentParameter(120, "SheriffKillRateGlobalStatistics", GlobalStatistics?.SheriffKillRateGlobalStatistics);
        // Unlike the entries above, the averages come from the selected-organisation values on the
        // base component, not from GlobalStatistics, so they are passed even when GlobalStatistics
        // is null.
        builder.AddComponentParameter(121, "AverageAddPointsGlobalStatistics", AverageAddPointsStatisticsForSelectedOrg);
        builder.AddComponentParameter(122, "AverageAddPointsWinGlobalStatistics", AverageAddPointsWinStatisticsForSelectedOrg);
        builder.AddComponentParameter(123, "AverageAddPointsLostGlobalStatistics", AverageAddPointsLostStatisticsForSelectedOrg);
        // Both base URLs are passed on so the detail rows can build their own search links for
        // each player, as PlayerColumn does for win rate.
        builder.AddComponentParameter(124, "BaseSearchGamesUrl1", BaseSearchGamesUrl1);
        builder.AddComponentParameter(125, "BaseSearchGamesUrl2", BaseSearchGamesUrl2);
        builder.CloseComponent();
    }
}
