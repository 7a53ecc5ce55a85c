/*
 * Renders the sheriff role panel of a player's statistics as a two-column grid. The narrow left
 * card shows the game count, a win-rate progress icon and a win-rate comparison against global
 * figures. The wide right column passes the full set of sheriff metrics to a shared role
 * statistics component. Player statistics, global statistics, filters and organisation-specific
 * averages all come from the base class. The only state added here is the series colour, which
 * OnInitializedAsync reads from a CSS variable after the base initialisation; until it is set, the
 * right column is not rendered.
 */
#pragma warning disable BL0009
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using static CalnoLix.WebUI.Pages.PageRoutes;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;
/// <summary>
/// The type argument makes GlobalStatistics a SheriffGlobalStatisticsDto, which is where the
/// sheriff-specific metric sets read in the right column come from.
/// </summary>
public class SheriffRoleStatisticsComponent : BaseRoleStatisticsComponent<SheriffGlobalStatisticsDto>
{
    /// <summary>
    /// Used only once, in OnInitializedAsync, to turn the sheriff CSS variable into a concrete
    /// colour value.
    /// </summary>
    [Inject] private ICssResolverService CssResolver { get; set; }

    /// <summary>
    /// Stays null until OnInitializedAsync resolves the variable. While it is null, the right
    /// column is skipped and the left comparison receives a null SeriesColor.
    /// </summary>
    private string? seriesColor;

    protected override async Task OnInitializedAsync()
    {
        // The base initialisation is awaited first, so it has finished before the colour lookup
        // starts. Both are done before this method returns and the component re-renders.
        await base.OnInitializedAsync();
        // The same variable is also handed to the progress icon as a var(...) reference for the
        // browser to resolve. Only the resolved value goes to the chart components.
        seriesColor = await CssResolver.ResolveVariable("--sheriff-role-primary-color");
    }

    /// <summary>
    /// Each sequence number is a hard-coded literal that is unique within the method, and Blazor's
    /// diffing matches frames by these numbers. When editing, keep them as constants that increase
    /// in source order rather than computing or reusing them.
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
                // The item spans the full width on extra-small screens. From medium upward it
                // takes 2 of 12 columns, and the right item takes the other 10.
                grid.AddComponentParameter(6, "xs", 12);
                grid.AddComponentParameter(7, "md", 2);
                grid.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCard>(9);
                    item.AddComponentParameter(10, "Class", "roles-card h-100 roles-gradient-bridge sheriff-role-gradient-bridge");
                    item.AddAttribute(11, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardHeader>(12);
                        card.AddComponentParameter(13, "Class", "roles-card-header sheriff-role-card-header px-lg-3 px-6 py-2");
                        card.AddAttribute(14, "ChildContent", (RenderFragment)(header =>
                        {
                            header.OpenComponent<MudStack>(15);
                            header.AddComponentParameter(16, "Row", true);
                            header.AddComponentParameter(17, "Justify", (Justify?)Justify.SpaceBetween);
                            header.AddComponentParameter(18, "AlignItems", (AlignItems?)AlignItems.Center);
                            header.AddAttribute(19, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudText>(20);
                                stack.AddComponentParameter(21, "Typo", Typo.h5);
                                stack.AddComponentParameter(22, "Class", "roles-header-title-text");
                                stack.AddAttribute(23, "ChildContent", (RenderFragment)(text =>
                                {
                                    text.AddMarkupContent(24, "Шериф");
                                }));
                                stack.CloseComponent();
                                // The whitespace markup only keeps the spacing between sibling
                                // elements; removing it has no effect on data.
                                stack.AddMarkupContent(25, "\n                        ");
                                stack.OpenComponent<MudText>(26);
                                stack.AddComponentParameter(27, "Typo", Typo.body2);
                                stack.AddComponentParameter(28, "Class", "roles-header-games-text");
                                stack.AddAttribute(29, "ChildContent", (RenderFragment)(text =>
                                {
                                    // N0 groups thousands and drops decimals using the current
                                    // culture. For example, 1234 games renders as 1,234 under an
                                    // English culture.
                                    text.AddContent(30, $"{Statistics.GamesCount:N0}");
                                    text.AddMarkupContent(31, " Игр");
                                }));
                                stack.CloseComponent();
                            }));
                            header.CloseComponent();
                        }));
                        card.CloseComponent();
                        card.AddMarkupContent(32, "\n                ");
                        card.OpenComponent<MudCardContent>(33);
                        card.AddComponentParameter(34, "Class", "roles-card-content sheriff-role-card-content");
                        card.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenComponent<MudStack>(36);
                            content.AddComponentParameter(37, "Row", true);
                            content.AddComponentParameter(38, "Spacing", 1);
                            content.AddAttribute(39, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<RoleProgressIcon>(40);
                                stack.AddComponentParameter(41, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>");
                                // The icon receives WinRate unchanged, on the 0–100 scale that the
                                // division by 100 below implies.
                                stack.AddComponentParameter(42, "ProgressValue", Statistics.WinRate);
                                stack.AddComponentParameter(43, "ProgressColor", "var(--sheriff-role-primary-color)");
                                stack.AddComponentParameter(44, "IconColor", "var(--sheriff-role-primary-color)");
                                stack.AddComponentParameter(45, "Size", (int?)75);
                                stack.CloseComponent();
                                stack.AddMarkupContent(46, "\n                        ");
                                // The comparison is built on doubles, so both the player value and
                                // the formatter work with fractions of one.
                                stack.OpenComponent<VerticalStatComparisonComponent<double>>(47);
                                stack.AddComponentParameter(48, "GlobalStatistics", GlobalStatistics?.WinRateGlobalStatistics);
                                // The value is scaled to a fraction so it lines up with the global
                                // win-rate statistics. For example, a WinRate of 62.5 is passed as
                                // 0.625.
                                stack.AddComponentParameter(49, "PlayerValue", Statistics.WinRate / 100d);
                                // The formatter reverses that scaling for display. For example,
                                // 0.625 becomes "62.50", with two fixed decimals, and the Suffix
                                // parameter adds the percent sign.
                                stack.AddComponentParameter(50, "ValueFormatter", (Func<double, string>)(v => (v * 100d).ToString("F2")));
                                stack.AddComponentParameter(51, "HigherIsBetter", true);
                                // Statistics and Statistics.Player are used here without null
                                // checks, so rendering requires both to be set.
                                stack.AddComponentParameter(52, "PlayerId", (int?)Statistics.Player.PlayerId);
                                // The metric type, role and filter values below describe which
                                // player population and metric the comparison refers to. They are
                                // passed through unchanged from the base parameters.
                                stack.AddComponentParameter(53, "MetricType", (PlayerMetricTypeEnum?)PlayerMetricTypeEnum.WinRate);
                                stack.AddComponentParameter(54, "Role", (MafiaRolesEnum?)MafiaRolesEnum.Sheriff);
                                stack.AddComponentParameter(55, "Organizations", Organizations);
                                stack.AddComponentParameter(56, "DateFrom", DateFrom);
                                stack.AddComponentParameter(57, "DateTo", DateTo);
                                stack.AddComponentParameter(58, "Online", Online);
                                stack.AddComponentParameter(59, "GamesStatuses", GamesStatuses);
                                stack.AddComponentParameter(60, "SeriesColor", seriesColor);
                                stack.AddComponentParameter(61, "PercentileRankRandomPlayers", PercentileRankRandomPlayers);
                                // The key comes from the base helper, which is given the name of
                                // the global statistics property being compared.
                                stack.AddComponentParameter(62, "MetricKey", BuildRoleMetricKey("WinRateGlobalStatistics"));
                                // The subtitle shows raw counts, so 25 wins in 40 games appear as
                                // "25" and "40" around the connecting word.
                                stack.AddComponentParameter(63, "Subtitle", $"{Statistics.Wins} из {Statistics.GamesCount} игр");
                                stack.AddComponentParameter(64, "Title", "Винрейт");
                                stack.AddComponentParameter(65, "SubtitleClass", "sheriff-role-subtitle");
                                stack.AddComponentParameter(66, "Suffix", "%");
                                // The link reuses the base search URL and restricts it to a
                                // one-element role list containing Sheriff. The remaining
                                // arguments are passed exactly as written.
                                stack.AddComponentParameter(67, "SearchGamesUrl", BuildSearchGamesUrl(BaseSearchGamesUrl, null, new List<MafiaRolesEnum> { MafiaRolesEnum.Sheriff }, 0d, true, null, null, null));
                                stack.CloseComponent();
                            }));
                            content.CloseComponent();
                        }));
                        card.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(68, "\n        ");
                grid.OpenComponent<MudItem>(69);
                grid.AddComponentParameter(70, "xs", 12);
                grid.AddComponentParameter(71, "md", 10);
                grid.AddComponentParameter(72, "Class", "d-flex align-items-center");
                grid.AddAttribute(73, "ChildContent", (RenderFragment)(item =>
                {
                    // The shared component is created only after the colour has resolved. The
                    // first render can therefore contain just the left card, and the right side
                    // appears on the re-render that follows initialisation.
                    if (seriesColor != null)
                    {
                        item.OpenComponent<ReusableRoleStatisticsComponent>(74);
                        item.AddComponentParameter(75, "Statistics", Statistics);
                        // Every global metric is read with ?., so when GlobalStatistics is null
                        // each of these parameters receives null instead of throwing.
                        item.AddComponentParameter(76, "WinRateGlobalStatistics", GlobalStatistics?.WinRateGlobalStatistics);
                        item.AddComponentParameter(77, "WinRateFirstBloodGlobalStatistics", GlobalStatistics?.WinRateFirstBloodGlobalStatistics);
                        item.AddComponentParameter(78, "WinRateNotFirstBloodGlobalStatistics", GlobalStatistics?.WinRateNotFirstBloodGlobalStatistics);
                        item.AddComponentParameter(79, "GamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithAddPointsRateGlobalStatistics);
                        item.AddComponentParameter(80, "GamesWithHighAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithHighAddPointsRateGlobalStatistics);
                        item.AddComponentParameter(81, "WinGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.WinGamesWithAddPointsRateGlobalStatistics);
                        item.AddComponentParameter(82, "LostGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.LostGamesWithAddPointsRateGlobalStatistics);
                        item.AddComponentParameter(83, "GamesWithNegativePointsRateGlobalStatistics", GlobalStatistics?.GamesWithNegativePointsRateGlobalStatistics);
                        item.AddComponentParameter(84, "LxGlobalStatistics", GlobalStatistics?.LxGlobalStatistics);
                        item.AddComponentParameter(85, "FirstBloodGlobalStatistics", GlobalStatistics?.FirstBloodGlobalStatistics);
                        // The average-points parameters take the base class's
                        // selected-organisation values rather than properties of GlobalStatistics,
                        // even though the parameter names say "GlobalStatistics".
                        item.AddComponentParameter(86, "AverageAddPointsGlobalStatistics", AverageAddPointsStatisticsForSelectedOrg);
                        item.AddComponentParameter(87, "AverageAddPointsFirstBloodGlobalStatistics", AverageAddPointsFirstBloodStatisticsForSelectedOrg);
                        item.AddComponentParameter(88, "AverageAddPointsNotFirstBloodGlobalStatistics", AverageAddPointsNotFirstBloodStatisticsForSelectedOrg);
                        item.AddComponentParameter(89, "AverageAddPointsWinGlobalStatistics", AverageAddPointsWinStatisticsForSelectedOrg);
                        item.AddComponentParameter(90, "AverageAddPointsLostGlobalStatistics", AverageAddPointsLostStatisticsForSelectedOrg);
                        // BaseSearchGamesUrl and the filter values are forwarded unchanged, so the
                        // child can build its own search links and comparisons on the same filters
                        // as the left card.
                        item.AddComponentParameter(91, "BaseSearchGamesUrl", BaseSearchGamesUrl);
                        item.AddComponentParameter(92, "SelectedOrganization", SelectedOrganization);
                        item.AddComponentParameter(93, "PercentileRankRandomPlayers", PercentileRankRandomPlayers);
                        item.AddComponentParameter(94, "Organizations", Organizations);
                        item.AddComponentParameter(95, "DateFrom", DateFrom);
                        item.AddComponentParameter(96, "DateTo", DateTo);
                        item.AddComponentParameter(97, "Online", Online);
                        item.AddComponentParameter(98, "GamesStatuses", GamesStatuses);
                        // By this point seriesColor is known to be non-null because of the check
                        // above.
                        item.AddComponentParameter(99, "SeriesColor", seriesColor);
                        item.CloseComponent();
                    }
                }));
                grid.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
