/*
 * Renders the statistics panel for the Don role from the base class's Statistics and
 * GlobalStatistics data. It uses a two-column MudBlazor grid. The narrow column holds a header
 * with the games count, a win-rate progress icon and a win-rate comparison against the global
 * distribution. The wide column hands the full metric set to ReusableRoleStatisticsComponent. On
 * initialization it resolves the role's primary CSS color into seriesColor, and the wide column is
 * drawn only once that value exists. Filters such as organizations, dates, online flag and game
 * statuses pass through unchanged to both children.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

/// <summary>
/// Binds the generic base to DonGlobalStatisticsDto, so GlobalStatistics exposes the Don-specific
/// metrics read below, such as SheriffKillRateGlobalStatistics.
/// </summary>
public class DonRoleStatisticsComponent : BaseRoleStatisticsComponent<DonGlobalStatisticsDto>
{
    /// <summary>
    /// SVG path markup that RoleProgressIcon uses as its icon. It is passed as a string parameter,
    /// not rendered directly here.
    /// </summary>
    private const string DonIcon = "<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>";

    /// <summary>
    /// Holds the resolved value of --don-role-primary-color. It stays null until OnInitializedAsync
    /// finishes the lookup, and while it is null the wide column renders nothing.
    /// </summary>
    private string? seriesColor;

    /// <summary>
    /// Each frame carries a constant sequence number that the renderer uses to match frames between
    /// renders. When editing, keep the numbers unique and keep them tied to the same call sites.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudPaper>(0);
        __builder.AddComponentParameter(1, "Class", "role-grid don-role-grid");
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudGrid>(3);
            __builder2.AddAttribute(4, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudItem>(5);
                // On extra-small screens xs 12 gives this column full width, so the two columns
                // stack. From md upward the 2 here and the 10 on the second item fill the
                // 12-column row side by side.
                __builder3.AddComponentParameter(6, "xs", 12);
                __builder3.AddComponentParameter(7, "md", 2);
                __builder3.AddAttribute(8, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudCard>(9);
                    __builder4.AddComponentParameter(10, "Class", "roles-card h-100 roles-gradient-bridge don-role-gradient-bridge");
                    __builder4.AddAttribute(11, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<MudCardHeader>(12);
                        __builder5.AddComponentParameter(13, "Class", "roles-card-header don-role-card-header px-lg-3 px-6 py-2");
                        __builder5.AddAttribute(14, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.OpenComponent<MudStack>(15);
                            __builder6.AddComponentParameter(16, "Row", true);
                            __builder6.AddComponentParameter(17, "Justify", (Justify?)Justify.SpaceBetween);
                            __builder6.AddComponentParameter(18, "AlignItems", (AlignItems?)AlignItems.Center);
                            __builder6.AddAttribute(19, "ChildContent", (RenderFragment)(__builder7 =>
                            {
                                __builder7.OpenComponent<MudText>(20);
                                __builder7.AddComponentParameter(21, "Typo", Typo.h5);
                                __builder7.AddComponentParameter(22, "Class", "roles-header-title-text");
                                __builder7.AddAttribute(23, "ChildContent", (RenderFragment)(__builder8 =>
                                {
                                    __builder8.AddMarkupContent(24, "Дон");
                                }));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(25, "\n                        ");
                                __builder7.OpenComponent<MudText>(26);
                                __builder7.AddComponentParameter(27, "Typo", Typo.body2);
                                __builder7.AddComponentParameter(28, "Class", "roles-header-games-text");
                                __builder7.AddAttribute(29, "ChildContent", (RenderFragment)(__builder8 =>
                                {
                                    // N0 gives a whole number with culture-specific group
                                    // separators. For example, 1234 shows as "1,234" under an
                                    // en-US culture. Statistics is read without a null check, so
                                    // it must be set before this component first renders.
                                    __builder8.AddContent(30, $"{Statistics.GamesCount:N0}");
                                    __builder8.AddMarkupContent(31, " Игр");
                                }));
                                __builder7.CloseComponent();
                            }));
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(32, "\n                ");
                        __builder5.OpenComponent<MudCardContent>(33);
                        __builder5.AddComponentParameter(34, "Class", "roles-card-content don-role-card-content");
                        __builder5.AddAttribute(35, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.OpenComponent<MudStack>(36);
                            __builder6.AddComponentParameter(37, "Row", true);
                            __builder6.AddComponentParameter(38, "Spacing", 1);
                            __builder6.AddAttribute(39, "ChildContent", (RenderFragment)(__builder7 =>
                            {
                                __builder7.OpenComponent<RoleProgressIcon>(40);
                                // The icon and the progress ring use the CSS var() reference. The
                                // browser resolves it at paint time, so these two parameters do
                                // not depend on seriesColor being loaded.
                                __builder7.AddComponentParameter(41, "Icon", DonIcon);
                                // WinRate is passed on a 0–100 scale here, while the comparison
                                // component below receives it divided by 100.
                                __builder7.AddComponentParameter(42, "ProgressValue", Statistics.WinRate);
                                __builder7.AddComponentParameter(43, "ProgressColor", "var(--don-role-primary-color)");
                                __builder7.AddComponentParameter(44, "IconColor", "var(--don-role-primary-color)");
                                __builder7.AddComponentParameter(45, "Size", (int?)75);
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(46, "\n                        ");
                                __builder7.OpenComponent<VerticalStatComparisonComponent<double>>(47);
                                // The null-conditional operator passes null when global statistics
                                // have not been loaded, leaving the child to handle missing
                                // distribution data.
                                __builder7.AddComponentParameter(48, "Stats", GlobalStatistics?.WinRateGlobalStatistics);
                                // PlayerValue uses the 0–1 scale, presumably to match the global
                                // statistics. The formatter scales back for display: a WinRate of
                                // 57.5 becomes 0.575 here, the formatter turns it into "57.50",
                                // and ValueSuffixOverride appends "%".
                                __builder7.AddComponentParameter(49, "PlayerValue", Statistics.WinRate / 100);
                                __builder7.AddComponentParameter(50, "ValueFormatter", (Func<double, string>)(v => (v * 100).ToString("F2")));
                                __builder7.AddComponentParameter(51, "ShowProgressBars", true);
                                __builder7.AddComponentParameter(52, "PlayerId", (int?)Statistics.Player.PlayerId);
                                __builder7.AddComponentParameter(53, "PlayerMetricType", (PlayerMetricTypeEnum?)PlayerMetricTypeEnum.WinRate);
                                __builder7.AddComponentParameter(54, "MafiaRole", (MafiaRolesEnum?)MafiaRolesEnum.Don);
                                __builder7.AddComponentParameter(55, "Organizations", Organizations);
                                __builder7.AddComponentParameter(56, "DateFrom", DateFrom);
                                __builder7.AddComponentParameter(57, "DateTo", DateTo);
                                __builder7.AddComponentParameter(58, "Online", Online);
                                __builder7.AddComponentParameter(59, "GamesStatuses", GamesStatuses);
                                // Unlike the wide column, this child renders even while
                                // seriesColor is still null. On any render before the lookup
                                // finishes, it receives null for this parameter.
                                __builder7.AddComponentParameter(60, "SeriesColor", seriesColor);
                                __builder7.AddComponentParameter(61, "PercentileRankRandomPlayers", PercentileRankRandomPlayers);
                                // The cache key is built from nameof of the DTO property, so
                                // renaming WinRateGlobalStatistics updates the key along with it.
                                __builder7.AddComponentParameter(62, "CacheKeyOverride", BuildRoleMetricKey(nameof(DonGlobalStatisticsDto.WinRateGlobalStatistics)));
                                // The label combines the raw win count and total games, for
                                // example 12 of 30 games, alongside the percentage shown above it.
                                __builder7.AddComponentParameter(63, "PercentileLabelOverride", $"{Statistics.Wins} из {Statistics.GamesCount} игр");
                                __builder7.AddComponentParameter(64, "TitleOverride", "Винрейт");
                                __builder7.AddComponentParameter(65, "TitleClassOverride", "don-role-subtitle");
                                __builder7.AddComponentParameter(66, "ValueSuffixOverride", "%");
                                // The search-games link is built with a role list containing only
                                // Don, so it points at this player's Don games under the given
                                // base URL.
                                __builder7.AddComponentParameter(67, "SearchGamesUrl", PageRoutes.BuildSearchGamesUrl(BaseSearchGamesUrl, null, new List<MafiaRolesEnum> { MafiaRolesEnum.Don }, 0, true, null, null, null));
                                __builder7.CloseComponent();
                            }));
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(68, "\n        ");
                __builder3.OpenComponent<MudItem>(69);
                __builder3.AddComponentParameter(70, "xs", 12);
                __builder3.AddComponentParameter(71, "md", 10);
                __builder3.AddComponentParameter(72, "Class", "d-flex align-items-center");
                __builder3.AddAttribute(73, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    // Skipping this child until seriesColor is known means it is created with a
                    // concrete color instead of null. Any render that happens before the lookup
                    // completes leaves this column empty.
                    if (seriesColor != null)
                    {
                        __builder4.OpenComponent<ReusableRoleStatisticsComponent>(74);
                        __builder4.AddComponentParameter(75, "Statistics", Statistics);
                        __builder4.AddComponentParameter(76, "WinRateGlobalStatistics", GlobalStatistics?.WinRateGlobalStatistics);
                        __builder4.AddComponentParameter(77, "GamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithAddPointsRateGlobalStatistics);
                        __builder4.AddComponentParameter(78, "GamesWithHighAddPointsRateGlobalStatistics", GlobalStatistics?.GamesWithHighAddPointsRateGlobalStatistics);
                        __builder4.AddComponentParameter(79, "WinGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.WinGamesWithAddPointsRateGlobalStatistics);
                        __builder4.AddComponentParameter(80, "LostGamesWithAddPointsRateGlobalStatistics", GlobalStatistics?.LostGamesWithAddPointsRateGlobalStatistics);
                        __builder4.AddComponentParameter(81, "GamesWithNegativePointsRateGlobalStatistics", GlobalStatistics?.GamesWithNegativePointsRateGlobalStatistics);
                        __builder4.AddComponentParameter(82, "SheriffKillRateGlobalStatistics", GlobalStatistics?.SheriffKillRateGlobalStatistics);
                        // The three average-add-points parameters come from the base class's
                        // per-selected-organization properties, not from GlobalStatistics. This
                        // keeps them scoped to the chosen organization.
                        __builder4.AddComponentParameter(83, "AverageAddPointsGlobalStatistics", AverageAddPointsStatisticsForSelectedOrg);
                        __builder4.AddComponentParameter(84, "AverageAddPointsWinGlobalStatistics", AverageAddPointsWinStatisticsForSelectedOrg);
                        __builder4.AddComponentParameter(85, "AverageAddPointsLostGlobalStatistics", AverageAddPointsLostStatisticsForSelectedOrg);
                        __builder4.AddComponentParameter(86, "BaseSearchGamesUrl", BaseSearchGamesUrl);
                        __builder4.AddComponentParameter(87, "SelectedOrganization", SelectedOrganization);
                        __builder4.AddComponentParameter(88, "PercentileRankRandomPlayers", PercentileRankRandomPlayers);
                        __builder4.AddComponentParameter(89, "Organizations", Organizations);
                        __builder4.AddComponentParameter(90, "DateFrom", DateFrom);
                        __builder4.AddComponentParameter(91, "DateTo", DateTo);
                        __builder4.AddComponentParameter(92, "Online", Online);
                        __builder4.AddComponentParameter(93, "GamesStatuses", GamesStatuses);
                        __builder4.AddComponentParameter(94, "SeriesColor", seriesColor);
                        __builder4.CloseComponent();
                    }
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Base initialization is awaited first, so the base class's setup finishes before the
        // color lookup starts.
        await base.OnInitializedAsync();

        // Once this await completes and assigns seriesColor, the component re-renders, and the
        // guarded wide column then appears.
        seriesColor = await CssResolver.ResolveVariable("--don-role-primary-color");
    }

    /// <summary>
    /// Provides the resolver that OnInitializedAsync uses to turn a CSS custom property name into
    /// its value.
    /// </summary>
    [Inject] private ICssResolverService CssResolver { get; set; } = default!;
}
