/*
 * Renders a two-player comparison for the Citizen role as a hand-built render tree. A narrow card
 * shows each player's game count, a link with their win rate to a games search filtered to Citizen
 * games, and one progress icon carrying both win rates. A wider column passes both players'
 * statistics, the role's global statistics and the selected organisation's averages to
 * ReusableCompareRoleStatisticsComponent. All data comes from inherited properties. Statistics1
 * and Statistics2 are dereferenced without null checks, so both must be set before every render,
 * while GlobalStatistics may be null.
 */
using System.Collections.Generic;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

/// <summary>
/// Adds only the Citizen layout, icon and search filter; the players' statistics, names, search
/// base URLs and averages come from the base comparison component.
/// </summary>
public class CitizenRoleComparisonComponent : BaseCompareRoleStatisticsComponent<CitizenGlobalStatisticsDto>
{
    /// <summary>
    /// Inner SVG path markup, not a file path, handed to RoleProgressIcon as its Icon, so editing
    /// it changes the drawn glyph.
    /// </summary>
    private const string CitizenIconPath =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>";

    [Inject]
    private Services.Interfaces.ICssResolverService CssResolver { get; set; } = null!;

    /// <summary>
    /// Every frame carries a literal sequence number, 0 through 130, each used once. The renderer
    /// matches frames between renders by these numbers, so they must stay fixed constants. A new
    /// frame needs an unused number rather than a renumbering of the existing ones, or diffing
    /// treats unchanged elements as replaced.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The outer paper carries the CSS hooks shared by role grids plus the citizen-specific
        // one. Every Open call in the nested lambdas below must be matched by a Close on the same
        // builder, or the frame tree is malformed.
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "role-grid citizen-role-grid");
        // Child content is supplied as RenderFragment lambdas. Each nesting level writes through
        // its own builder parameter (paper, grid, item, and so on) but shares one sequence-number
        // space with the others.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudGrid>(3);
            paper.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
            {
                // MudBlazor's grid has 12 columns. xs 12 stacks both items full width on small
                // screens, while md 2 here plus md 10 below add up to 12, so on medium and wider
                // screens the card and the detail view share one row.
                grid.OpenComponent<MudItem>(5);
                grid.AddComponentParameter(6, "xs", 12);
                grid.AddComponentParameter(7, "md", 2);
                grid.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCard>(9);
                    item.AddComponentParameter(10, "Class", "roles-card h-100 roles-gradient-bridge citizen-role-gradient-bridge");
                    item.AddAttribute(11, "ChildContent", (RenderFragment)(card =>
                    {
                        // The header row puts the role title at the left and the two players' game
                        // counts, right-aligned and stacked, at the right.
                        card.OpenComponent<MudCardHeader>(12);
                        card.AddComponentParameter(13, "Class", "roles-card-header citizen-role-card-header px-lg-3 px-6 py-2");
                        card.AddAttribute(14, "ChildContent", (RenderFragment)(header =>
                        {
                            header.OpenComponent<MudStack>(15);
                            header.AddComponentParameter(16, "Row", true);
                            header.AddComponentParameter(17, "Justify", (Justify?)Justify.SpaceBetween);
                            header.AddComponentParameter(18, "AlignItems", (AlignItems?)AlignItems.Center);
                            header.AddAttribute(19, "ChildContent", (RenderFragment)(headerStack =>
                            {
                                headerStack.OpenComponent<MudText>(20);
                                headerStack.AddComponentParameter(21, "Typo", Typo.h5);
                                headerStack.AddComponentParameter(22, "Class", "roles-header-title-text");
                                headerStack.AddAttribute(23, "ChildContent", (RenderFragment)(title =>
                                {
                                    title.AddMarkupContent(24, "Мирный");
                                }));
                                headerStack.CloseComponent();
                                // Whitespace text nodes stand in for the gaps a Razor template
                                // would leave between elements; they can affect spacing between
                                // inline content.
                                headerStack.AddMarkupContent(25, "\n                        ");
                                headerStack.OpenComponent<MudStack>(26);
                                headerStack.AddComponentParameter(27, "Spacing", 0);
                                headerStack.AddComponentParameter(28, "AlignItems", (AlignItems?)AlignItems.End);
                                headerStack.AddAttribute(29, "ChildContent", (RenderFragment)(games =>
                                {
                                    games.OpenComponent<MudText>(30);
                                    games.AddComponentParameter(31, "Typo", Typo.caption);
                                    games.AddComponentParameter(32, "Class", "roles-header-games-text roles-compare-player1-text");
                                    games.AddAttribute(33, "ChildContent", (RenderFragment)(text =>
                                    {
                                        // N0 formats the count with group separators and no
                                        // decimals in the current culture, e.g. 1234 becomes
                                        // "1,234" under en-US, followed by the suffix text.
                                        text.AddContent(34, $"{Statistics1.GamesCount:N0}");
                                        text.AddMarkupContent(35, " игр");
                                    }));
                                    games.CloseComponent();
                                    games.AddMarkupContent(36, "\n                            ");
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
                                headerStack.CloseComponent();
                            }));
                            header.CloseComponent();
                        }));
                        card.CloseComponent();
                        card.AddMarkupContent(43, "\n                ");
                        card.OpenComponent<MudCardContent>(44);
                        card.AddComponentParameter(45, "Class", "roles-card-content citizen-role-card-content");
                        card.AddAttribute(46, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenComponent<MudStack>(47);
                            content.AddComponentParameter(48, "Row", true);
                            content.AddComponentParameter(49, "Justify", (Justify?)Justify.SpaceBetween);
                            content.AddComponentParameter(50, "AlignItems", (AlignItems?)AlignItems.Center);
                            content.AddComponentParameter(51, "Spacing", 2);
                            // The content row lays out, left to right, player 1's column, the
                            // shared progress icon, and player 2's column, spaced apart and
                            // vertically centred.
                            content.AddAttribute(52, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenComponent<MudStack>(53);
                                row.AddComponentParameter(54, "Spacing", 0);
                                row.AddComponentParameter(55, "AlignItems", (AlignItems?)AlignItems.Center);
                                row.AddAttribute(56, "ChildContent", (RenderFragment)(player =>
                                {
                                    player.OpenComponent<MudText>(57);
                                    player.AddComponentParameter(58, "Typo", Typo.caption);
                                    player.AddComponentParameter(59, "Class", "roles-compare-player1-text");
                                    player.AddAttribute(60, "ChildContent", (RenderFragment)(name =>
                                    {
                                        // AddContent HTML-encodes its text, unlike
                                        // AddMarkupContent, so a player name containing angle
                                        // brackets renders literally instead of as markup.
                                        name.AddContent(61, Player1Name);
                                    }));
                                    player.CloseComponent();
                                    player.AddMarkupContent(62, "\n                            ");
                                    player.OpenComponent<MudLink>(63);
                                    // The win-rate text doubles as a link to a games search built
                                    // from player 1's own base URL, restricted to Citizen games by
                                    // BuildCitizenGamesUrl.
                                    player.AddComponentParameter(64, "Href", BuildCitizenGamesUrl(BaseSearchGamesUrl1));
                                    // Target "_blank" opens the search in a new browser tab,
                                    // leaving the comparison page in place.
                                    player.AddComponentParameter(65, "Target", "_blank");
                                    player.AddAttribute(66, "ChildContent", (RenderFragment)(link =>
                                    {
                                        link.OpenComponent<MudText>(67);
                                        link.AddComponentParameter(68, "Typo", Typo.h6);
                                        link.AddComponentParameter(69, "Class", "roles-compare-player1-text");
                                        link.AddAttribute(70, "ChildContent", (RenderFragment)(text =>
                                        {
                                            // F1 rounds to one decimal using the current culture's
                                            // separator; a win rate of 53.456 renders as "WR 53.5"
                                            // and the next frame appends "%".
                                            text.AddContent(71, "WR " + Statistics1.WinRate.ToString("F1"));
                                            text.AddContent(72, "%");
                                        }));
                                        link.CloseComponent();
                                    }));
                                    player.CloseComponent();
                                }));
                                row.CloseComponent();
                                row.AddMarkupContent(73, "\n\n                        ");
                                // One icon shows both players: each win rate is paired with its
                                // player's accent colour variable, and the glyph itself uses the
                                // citizen role colour.
                                row.OpenComponent<RoleProgressIcon>(74);
                                row.AddComponentParameter(75, "Icon", CitizenIconPath);
                                row.AddComponentParameter(76, "ProgressValue", Statistics1.WinRate);
                                // The second win rate is passed as a nullable double to match the
                                // icon's optional second value; the first stays a plain double.
                                row.AddComponentParameter(77, "ProgressValue2", (double?)Statistics2.WinRate);
                                row.AddComponentParameter(78, "ProgressColor", "var(--roles-compare-player1-accent-color)");
                                row.AddComponentParameter(79, "ProgressColor2", "var(--roles-compare-player2-accent-color)");
                                row.AddComponentParameter(80, "IconColor", "var(--citizen-role-primary-color)");
                                row.AddComponentParameter(81, "Size", (int?)50);
                                row.CloseComponent();
                                row.AddMarkupContent(82, "\n\n                        ");
                                row.OpenComponent<MudStack>(83);
                                row.AddComponentParameter(84, "Spacing", 0);
                                row.AddComponentParameter(85, "AlignItems", (AlignItems?)AlignItems.Center);
                                row.AddAttribute(86, "ChildContent", (RenderFragment)(player =>
                                {
                                    player.OpenComponent<MudText>(87);
                                    player.AddComponentParameter(88, "Typo", Typo.caption);
                                    player.AddComponentParameter(89, "Class", "roles-compare-player2-text");
                                    player.AddAttribute(90, "ChildContent", (RenderFragment)(name =>
                                    {
                                        // Same structure as player 1's column, but with player 2's
                                        // name, statistics, base URL and player2 CSS classes.
                                        name.AddContent(91, Player2Name);
                                    }));
                                    player.CloseComponent();
                                    player.AddMarkupContent(92, "\n                            ");
                                    player.OpenComponent<MudLink>(93);
                                    // Player 2's link uses their own base search URL with the same
                                    // Citizen filter.
                                    player.AddComponentParameter(94, "Href", BuildCitizenGamesUrl(BaseSearchGamesUrl2));
                                    player.AddComponentParameter(95, "Target", "_blank");
                                    player.AddAttribute(96, "ChildContent", (RenderFragment)(link =>
                                    {
                                        link.OpenComponent<MudText>(97);
                                        link.AddComponentParameter(98, "Typo", Typo.h6);
                                        link.AddComponentParameter(99, "Class", "roles-compare-player2-text");
                                        link.AddAttribute(100, "ChildContent", (RenderFragment)(text =>
                                        {
                                            text.AddContent(101, "WR " + Statistics2.WinRate.ToString("F1"));
                                            text.AddContent(102, "%");
                                        }));
                                        link.CloseComponent();
                                    }));
                                    player.CloseComponent();
                                }));
                                row.CloseComponent();
                            }));
                            content.CloseComponent();
                        }));
                        card.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(103, "\n        ");
                grid.OpenComponent<MudItem>(104);
                grid.AddComponentParameter(105, "xs", 12);
                grid.AddComponentParameter(106, "md", 10);
                grid.AddComponentParameter(107, "Class", "d-flex align-items-center");
                grid.AddAttribute(108, "ChildContent", (RenderFragment)(item =>
                {
                    // Viewing GlobalStatistics through the base role DTO type means the rate
                    // statistics below come only from members every role's global DTO shares. When
                    // GlobalStatistics is null, this local is null too.
                    BaseRoleGlobalStatisticsDto? roleStatistics = GlobalStatistics;

                    item.OpenComponent<ReusableCompareRoleStatisticsComponent>(109);
                    item.AddComponentParameter(110, "Statistics1", Statistics1);
                    item.AddComponentParameter(111, "Statistics2", Statistics2);
                    item.AddComponentParameter(112, "Player1Name", Player1Name);
                    item.AddComponentParameter(113, "Player2Name", Player2Name);
                    // The null-conditional reads pass null for every global figure when no global
                    // statistics are loaded, so the child receives nulls rather than the render
                    // throwing.
                    item.AddComponentParameter(114, "WinRateGlobalStatistics", roleStatistics?.WinRateGlobalStatistics);
                    item.AddComponentParameter(115, "WinRateFirstBloodGlobalStatistics", roleStatistics?.WinRateFirstBloodGlobalStatistics);
                    item.AddComponentParameter(116, "WinRateNotFirstBloodGlobalStatistics", roleStatistics?.WinRateNotFirstBloodGlobalStatistics);
                    item.AddComponentParameter(117, "GamesWithAddPointsRateGlobalStatistics", roleStatistics?.GamesWithAddPointsRateGlobalStatistics);
                    item.AddComponentParameter(118, "GamesWithHighAddPointsRateGlobalStatistics", roleStatistics?.GamesWithHighAddPointsRateGlobalStatistics);
                    item.AddComponentParameter(119, "WinGamesWithAddPointsRateGlobalStatistics", roleStatistics?.WinGamesWithAddPointsRateGlobalStatistics);
                    item.AddComponentParameter(120, "LostGamesWithAddPointsRateGlobalStatistics", roleStatistics?.LostGamesWithAddPointsRateGlobalStatistics);
                    item.AddComponentParameter(121, "GamesWithNegativePointsRateGlobalStatistics", roleStatistics?.GamesWithNegativePointsRateGlobalStatistics);
                    // Lx and first-blood figures are read from GlobalStatistics itself rather than
                    // the base-typed local, since they are not taken from the shared base type.
                    item.AddComponentParameter(122, "LxGlobalStatistics", GlobalStatistics?.LxGlobalStatistics);
                    item.AddComponentParameter(123, "FirstBloodGlobalStatistics", GlobalStatistics?.FirstBloodGlobalStatistics);
                    // The organisation averages are passed under parameter names ending in
                    // GlobalStatistics. Parameters are matched to the child's properties by string
                    // name at runtime, so renaming either side without the other makes Blazor
                    // throw when parameters are set.
                    item.AddComponentParameter(124, "AverageAddPointsGlobalStatistics", AverageAddPointsStatisticsForSelectedOrg);
                    item.AddComponentParameter(125, "AverageAddPointsFirstBloodGlobalStatistics", AverageAddPointsFirstBloodStatisticsForSelectedOrg);
                    item.AddComponentParameter(126, "AverageAddPointsNotFirstBloodGlobalStatistics", AverageAddPointsNotFirstBloodStatisticsForSelectedOrg);
                    item.AddComponentParameter(127, "AverageAddPointsWinGlobalStatistics", AverageAddPointsWinStatisticsForSelectedOrg);
                    item.AddComponentParameter(128, "AverageAddPointsLostGlobalStatistics", AverageAddPointsLostStatisticsForSelectedOrg);
                    // Both base URLs go to the child so its own links can search each player's
                    // games.
                    item.AddComponentParameter(129, "BaseSearchGamesUrl1", BaseSearchGamesUrl1);
                    item.AddComponentParameter(130, "BaseSearchGamesUrl2", BaseSearchGamesUrl2);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds a games-search link from a player's base URL with the role filter fixed to Citizen.
    /// It is static and takes the base URL as input, so the same method serves both players.
    /// </summary>
    private static string BuildCitizenGamesUrl(string baseSearchGamesUrl)
    {
        // A fresh single-item list is built on every call, which happens twice per render, once
        // for each player.
        var roles = new List<MafiaRolesEnum> { MafiaRolesEnum.Citizen };
        // Apart from the base URL and role list, every argument is a fixed constant, so both
        // players' links differ only in their base URL.
        return PageRoutes.BuildSearchGamesUrl(baseSearchGamesUrl, null, roles, 0d, true, null, null, null);
    }
}
