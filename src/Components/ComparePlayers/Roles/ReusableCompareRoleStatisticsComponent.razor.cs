/*
 * Renders a side-by-side comparison of two players' statistics for one role: a two-series radar
 * chart next to a stack of paired metric bars. Each metric is switched on by its own optional
 * dictionary of global statistics, and a null dictionary drops that metric from both the bar stack
 * and the radar. OnParametersSet rebuilds the two radar lists from the DTOs and dictionaries
 * before rendering, while BuildComparisons reads the DTOs directly while the tree is built. Bar
 * rows carry per-player tooltips and search-page links built from each player's base URL, role and
 * filter flags, and both views share one pair of series colors.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles
{
    /// <summary>
    /// The render tree is built by hand in C#. Every player-specific value comes in a pair suffixed
    /// 1 and 2, and each metric is always emitted for both players at once so the two sides stay
    /// aligned.
    /// </summary>
    public class ReusableCompareRoleStatisticsComponent : BaseViewComponent
    {
        /// <summary>
        /// Base URL of the game search page for player 1. BuildSearchLink adds filters to it for
        /// every linked bar row, and BaseSearchGamesUrl2 plays the same part for player 2.
        /// </summary>
        [Parameter]
        public required string BaseSearchGamesUrl1 { get; set; }
        [Parameter]
        public required string BaseSearchGamesUrl2 { get; set; }

        /// <summary>
        /// Per-role statistics of player 1. Rate fields are treated as percentages and divided by
        /// 100 before use, while averages and LxRate are used as they are. Neither DTO is
        /// null-checked anywhere, so the parent must always supply both.
        /// </summary>
        [Parameter]
        public required IndividualPlayerRoleStatisticsDto Statistics1 { get; set; }

        [Parameter]
        public required IndividualPlayerRoleStatisticsDto Statistics2 { get; set; }

        /// <summary>
        /// The player names reach only the radar chart. The bar rows tell the players apart by
        /// color alone.
        /// </summary>
        [Parameter]
        public required string Player1Name { get; set; }

        [Parameter]
        public required string Player2Name { get; set; }

        /// <summary>
        /// Global win-rate statistics keyed by GlobalStatisticsTopEnum. This dictionary feeds only
        /// the radar, because BuildComparisons has no win-rate row.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> WinRateGlobalStatistics { get; set; }

        /// <summary>
        /// This dictionary and every dictionary below enable one bar row in BuildComparisons and
        /// one radar axis in BuildRadarStats when they are non-null. A null value removes the
        /// metric from both views.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> WinRateFirstBloodGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> WinRateNotFirstBloodGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> GamesWithAddPointsRateGlobalStatistics { get; set; }
        
        /// <summary>
        /// Drives the high add-points row, which is the only row wrapped in a MudTooltip.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> GamesWithHighAddPointsRateGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> WinGamesWithAddPointsRateGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> LostGamesWithAddPointsRateGlobalStatistics { get; set; }
        
        /// <summary>
        /// Drives the negative-points metric. Its bar row is the only one rendered with inverted
        /// colors, and its radar axis is mirrored as 100 minus the ranked value.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> GamesWithNegativePointsRateGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> FirstBloodGlobalStatistics { get; set; }
        
        /// <summary>
        /// Used to rank LxRate without scaling. Its bar row shows no percent suffix and gets no
        /// search links.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> LxGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> SheriffKillRateGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> AverageAddPointsGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> AverageAddPointsFirstBloodGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> AverageAddPointsNotFirstBloodGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> AverageAddPointsWinGlobalStatistics { get; set; }
        
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> AverageAddPointsLostGlobalStatistics { get; set; }

        /// <summary>
        /// Radar series for player 1 and player 2, cleared and refilled by BuildRadarStats. Each
        /// entry holds a long label, a short axis label and the ranked value. Entries at the same
        /// index in both lists always describe the same metric.
        /// </summary>
        private List<(string ParentMetricKey, string ShortName, double Value)> statsForRadar1 = new();
        private List<(string ParentMetricKey, string ShortName, double Value)> statsForRadar2 = new();

        /// <summary>
        /// Losses are derived as games minus wins: 20 games with 12 wins gives 8. This value is
        /// used only as the denominator text in the lost-with-add-points tooltip. Because it is
        /// int?, a null result prints as nothing in the interpolated string.
        /// </summary>
        private int? TotalGamesLost1 => Statistics1.GamesCount - Statistics1.Wins;
        private int? TotalGamesLost2 => Statistics2.GamesCount - Statistics2.Wins;

        /// <summary>
        /// The outer div holds one MudGrid with two MudItems. Column spans add up to 12 on md (3 +
        /// 9) and on xl (2 + 10), so the radar and the bar stack sit side by side there. On xs each
        /// item takes all 12 columns, so the two stack vertically. The nested lambdas are separate
        /// RenderFragments, so their sequence numbers start again at 0 without clashing with the
        /// outer ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "compare-role-statistics-root");
            builder.AddAttribute(2, "style", "width:100%;");
            builder.OpenComponent<MudGrid>(3);
            builder.AddComponentParameter(4, "Spacing", 2);
            builder.AddComponentParameter(5, "Justify", Justify.Center);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(0);
                gridBuilder.AddComponentParameter(1, "xs", 12);
                gridBuilder.AddComponentParameter(2, "md", 3);
                gridBuilder.AddComponentParameter(3, "xl", 2);
                gridBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(chartBuilder =>
                {
                    // The radar receives the same two list instances on every render.
                    // BuildRadarStats mutates them in place and never replaces them.
                    chartBuilder.OpenComponent<DualSeriesRadarChartComponent>(0);
                    chartBuilder.AddComponentParameter(1, "Player1Stats", statsForRadar1);
                    chartBuilder.AddComponentParameter(2, "Player2Stats", statsForRadar2);
                    chartBuilder.AddComponentParameter(3, "Player1Name", Player1Name);
                    chartBuilder.AddComponentParameter(4, "Player2Name", Player2Name);
                    chartBuilder.AddComponentParameter(5, "Player1Color", SeriesColor1);
                    chartBuilder.AddComponentParameter(6, "Player2Color", SeriesColor2);
                    chartBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                // Sequence 5 continues after the first item's 0 to 4 inside the same gridBuilder.
                // This keeps the numbers unique and increasing, as Blazor's diffing expects.
                gridBuilder.OpenComponent<MudItem>(5);
                gridBuilder.AddComponentParameter(6, "xs", 12);
                gridBuilder.AddComponentParameter(7, "md", 9);
                gridBuilder.AddComponentParameter(8, "xl", 10);
                gridBuilder.AddComponentParameter(9, "Class", "d-flex align-items-center");
                gridBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudStack>(0);
                    itemBuilder.AddComponentParameter(1, "Spacing", 3);
                    itemBuilder.AddComponentParameter(2, "Class", "role-statistics-stack p-2 ml-4 w-100");
                    // BuildComparisons is cast from a method group to a RenderFragment, so it runs
                    // each time the stack renders its child content and always reads the current
                    // parameters.
                    itemBuilder.AddAttribute(3, "ChildContent", (RenderFragment)BuildComparisons);
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one comparison row for each non-null global dictionary, in a fixed order that
        /// differs from the radar's axis order. Each call site passes its own constant sequence
        /// number: 0, then 1 to 3 for the tooltip, then 4 to 16. This lets the diff match rows
        /// correctly when they appear or disappear between renders. Any new row needs a number its
        /// siblings do not use.
        /// </summary>
        private void BuildComparisons(RenderTreeBuilder builder)
        {
            if (GamesWithAddPointsRateGlobalStatistics != null)
            {
                // Rate fields are converted from percents to fractions, so 37.5 becomes 0.375.
                // With isPercent true, the display selector multiplies back and shows 37.50 with a
                // % suffix. The links search for positive add points with a minimum of 0.01.
                RenderComparison(builder, 0, GamesWithAddPointsRateGlobalStatistics,
                    Statistics1.GamesWithAddPointsRate / 100.0, Statistics2.GamesWithAddPointsRate / 100.0, true,
                    "Игр с допом",
                    $"{Statistics1.GamesWithAddPointsCount} из {Statistics1.GamesCount} игр",
                    $"{Statistics2.GamesWithAddPointsCount} из {Statistics2.GamesCount} игр",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01));
            }

            if (GamesWithHighAddPointsRateGlobalStatistics != null)
            {
                // The tooltip wraps the whole row. RenderComparison writes into tooltipBuilder,
                // which is a separate fragment, so its inner sequence 0 does not clash with the 0
                // used by the first row.
                builder.OpenComponent<MudTooltip>(1);
                builder.AddComponentParameter(2, "Text", "Высокий доп: imafia - 1.2+; FIIM - 0.8+ (до 2023 - 0.5+); EG - 0.5+; MafGame - 0.4+");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    // High add-points links pass the HighPositive filter with a minimum of 0.0,
                    // unlike the 0.01 used by the plain positive rows.
                    RenderComparison(tooltipBuilder, 0, GamesWithHighAddPointsRateGlobalStatistics,
                        Statistics1.GamesWithHighAddPointsRate / 100.0, Statistics2.GamesWithHighAddPointsRate / 100.0, true,
                        "Игр с высоким допом",
                        $"{Statistics1.GamesWithHighAddPointsCount} из {Statistics1.GamesCount} игр",
                        $"{Statistics2.GamesWithHighAddPointsCount} из {Statistics2.GamesCount} игр",
                        BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.HighPositive, 0.0),
                        BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.HighPositive, 0.0));
                }));
                builder.CloseComponent();
            }

            if (WinGamesWithAddPointsRateGlobalStatistics != null)
            {
                // Counts wins with add points against total wins. Both links set isWin to true, so
                // the search covers only won games.
                RenderComparison(builder, 4, WinGamesWithAddPointsRateGlobalStatistics,
                    Statistics1.GamesWithAddPointsWinRate / 100.0, Statistics2.GamesWithAddPointsWinRate / 100.0, true,
                    "Побед с допом",
                    $"{Statistics1.GamesWithAddPointsWinCount} из {Statistics1.Wins} побед",
                    $"{Statistics2.GamesWithAddPointsWinCount} из {Statistics2.Wins} побед",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isWin: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isWin: true));
            }

            if (LostGamesWithAddPointsRateGlobalStatistics != null)
            {
                // Same as the win row, but the count is taken against TotalGamesLost and the links
                // pass isWin false to restrict the search to losses.
                RenderComparison(builder, 5, LostGamesWithAddPointsRateGlobalStatistics,
                    Statistics1.GamesWithAddPointsLostRate / 100.0, Statistics2.GamesWithAddPointsLostRate / 100.0, true,
                    "Поражений с допом",
                    $"{Statistics1.GamesWithAddPointsLostCount} из {TotalGamesLost1} поражений",
                    $"{Statistics2.GamesWithAddPointsLostCount} из {TotalGamesLost2} поражений",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isWin: false),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isWin: false));
            }

            if (AverageAddPointsGlobalStatistics != null)
            {
                // Average rows pass raw values with isPercent false, so the selector only rounds
                // to two decimals (0.456 shows as 0.46) and no suffix is added. The links here are
                // the same positive add-points, wins-only searches used by the win-with-add-points
                // row.
                RenderComparison(builder, 6, AverageAddPointsGlobalStatistics,
                    Statistics1.AverageBonus, Statistics2.AverageBonus, false,
                    "Средний доп. балл",
                    $"{Statistics1.AverageBonus:F2} доп. в среднем",
                    $"{Statistics2.AverageBonus:F2} доп. в среднем",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isWin: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isWin: true));
            }

            if (AverageAddPointsFirstBloodGlobalStatistics != null)
            {
                // The first-blood average uses the same positive add-points link but filters by
                // isFirstBlood instead of isWin. The not-first-blood row below passes false for
                // that flag.
                RenderComparison(builder, 7, AverageAddPointsFirstBloodGlobalStatistics,
                    Statistics1.AverageBonusInFirstBloodGames, Statistics2.AverageBonusInFirstBloodGames, false,
                    "Средний балл ПУ",
                    $"{Statistics1.AverageBonusInFirstBloodGames:F2} в среднем в играх ПУ; учитывается балл за игру + доп + минус + лх + ci",
                    $"{Statistics2.AverageBonusInFirstBloodGames:F2} в среднем в играх ПУ; учитывается балл за игру + доп + минус + лх + ci",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isFirstBlood: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isFirstBlood: true));
            }

            if (AverageAddPointsNotFirstBloodGlobalStatistics != null)
            {
                RenderComparison(builder, 8, AverageAddPointsNotFirstBloodGlobalStatistics,
                    Statistics1.AverageBonusInNotFirstBloodGames, Statistics2.AverageBonusInNotFirstBloodGames, false,
                    "Средний балл неПУ",
                    $"{Statistics1.AverageBonusInNotFirstBloodGames:F2} в среднем в играх неПУ; учитывается балл за игру + доп + минус + лх + ci",
                    $"{Statistics2.AverageBonusInNotFirstBloodGames:F2} в среднем в играх неПУ; учитывается балл за игру + доп + минус + лх + ci",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isFirstBlood: false),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isFirstBlood: false));
            }

            if (LxGlobalStatistics != null)
            {
                // Passing null for both links makes RenderComparison skip the link parameters, so
                // this row is not clickable. Both tooltips carry one fixed note instead of
                // per-player counts.
                RenderComparison(builder, 9, LxGlobalStatistics,
                    Statistics1.LxRate, Statistics2.LxRate, false,
                    "Средний ЛХ",
                    "ЛХ в ФИИМ и ЕГ могут считаться неправильно",
                    "ЛХ в ФИИМ и ЕГ могут считаться неправильно",
                    null,
                    null);
            }

            if (AverageAddPointsWinGlobalStatistics != null)
            {
                // The won and lost average rows reuse the positive add-points links and differ
                // only in the isWin flag they pass.
                RenderComparison(builder, 10, AverageAddPointsWinGlobalStatistics,
                    Statistics1.AverageBonusWon, Statistics2.AverageBonusWon, false,
                    "Средний доп. при победе",
                    $"{Statistics1.AverageBonusWon:F2} доп. в среднем при победе",
                    $"{Statistics2.AverageBonusWon:F2} доп. в среднем при победе",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isWin: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isWin: true));
            }

            if (AverageAddPointsLostGlobalStatistics != null)
            {
                RenderComparison(builder, 11, AverageAddPointsLostGlobalStatistics,
                    Statistics1.AverageBonusLost, Statistics2.AverageBonusLost, false,
                    "Средний доп. при поражении",
                    $"{Statistics1.AverageBonusLost:F2} доп. в среднем при поражении",
                    $"{Statistics2.AverageBonusLost:F2} доп. в среднем при поражении",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Positive, 0.01, isWin: false),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Positive, 0.01, isWin: false));
            }

            if (FirstBloodGlobalStatistics != null)
            {
                // The first-blood rate is counted against games played as red. Its links pass no
                // add-points filter and a minimum of 0.0, so the search is narrowed only by
                // isFirstBlood.
                RenderComparison(builder, 12, FirstBloodGlobalStatistics,
                    Statistics1.FirstBloodRate / 100.0, Statistics2.FirstBloodRate / 100.0, true,
                    "ПУ",
                    $"{Statistics1.CountOfFirstBlood} из {Statistics1.RedGamesCount} игр красным",
                    $"{Statistics2.CountOfFirstBlood} из {Statistics2.RedGamesCount} игр красным",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, null, 0.0, isFirstBlood: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, null, 0.0, isFirstBlood: true));
            }

            if (WinRateFirstBloodGlobalStatistics != null)
            {
                // Win rate in first-blood games. Its links set both isWin and isFirstBlood, so the
                // search shows only won first-blood games. The next row does the same with
                // isFirstBlood false.
                RenderComparison(builder, 13, WinRateFirstBloodGlobalStatistics,
                    Statistics1.WinRateInFirstBloodGames / 100.0, Statistics2.WinRateInFirstBloodGames / 100.0, true,
                    "Винрейт ПУ",
                    $"{Statistics1.WinsInFirstBloodGamesCount} из {Statistics1.FirstBloodGamesCount} игр ПУ",
                    $"{Statistics2.WinsInFirstBloodGamesCount} из {Statistics2.FirstBloodGamesCount} игр ПУ",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, null, 0.0, isWin: true, isFirstBlood: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, null, 0.0, isWin: true, isFirstBlood: true));
            }

            if (WinRateNotFirstBloodGlobalStatistics != null)
            {
                RenderComparison(builder, 14, WinRateNotFirstBloodGlobalStatistics,
                    Statistics1.WinRateInNotFirstBloodGames / 100.0, Statistics2.WinRateInNotFirstBloodGames / 100.0, true,
                    "Винрейт неПУ",
                    $"{Statistics1.WinsInNotFirstBloodGamesCount} из {Statistics1.NotFirstBloodGamesCount} игр неПУ",
                    $"{Statistics2.WinsInNotFirstBloodGamesCount} из {Statistics2.NotFirstBloodGamesCount} игр неПУ",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, null, 0.0, isWin: true, isFirstBlood: false),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, null, 0.0, isWin: true, isFirstBlood: false));
            }

            if (GamesWithNegativePointsRateGlobalStatistics != null)
            {
                // This is the only call that names invertColors; every other row leaves it at its
                // default of false. The links use the Negative add-points filter with a minimum of
                // 0.0.
                RenderComparison(builder, 15, GamesWithNegativePointsRateGlobalStatistics,
                    Statistics1.GamesWithNegativePointsRate / 100.0, Statistics2.GamesWithNegativePointsRate / 100.0, true,
                    "Игр с минусом",
                    $"{Statistics1.GamesWithNegativePointsCount} из {Statistics1.GamesCount} игр",
                    $"{Statistics2.GamesWithNegativePointsCount} из {Statistics2.GamesCount} игр",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, AddPointsFilterEnum.Negative, 0.0),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, AddPointsFilterEnum.Negative, 0.0),
                    invertColors: true);
            }

            if (SheriffKillRateGlobalStatistics != null)
            {
                // Sheriff kills are counted against games played as black. The links filter only
                // by isSheriffKilled.
                RenderComparison(builder, 16, SheriffKillRateGlobalStatistics,
                    Statistics1.SheriffKillRate / 100.0, Statistics2.SheriffKillRate / 100.0, true,
                    "Убил шерифа",
                    $"{Statistics1.SheriffKillCount} из {Statistics1.BlackGamesCount} игр черным",
                    $"{Statistics2.SheriffKillCount} из {Statistics2.BlackGamesCount} игр черным",
                    BuildSearchLink(BaseSearchGamesUrl1, Statistics1, null, 0.0, isSheriffKilled: true),
                    BuildSearchLink(BaseSearchGamesUrl2, Statistics2, null, 0.0, isSheriffKilled: true));
            }
        }

        /// <summary>
        /// Emits one DualHorizontalStatComparisonComponent for a metric. Wrapping it in
        /// OpenRegion(sequence) gives the component its own sequence space, so the fixed numbers 0
        /// to 14 inside can repeat across calls while the caller's sequence keeps each row
        /// distinct. Optional parameters are added only when they apply, and the component's own
        /// defaults hold otherwise.
        /// </summary>
        private void RenderComparison(
            RenderTreeBuilder builder,
            int sequence,
            Dictionary<GlobalStatisticsTopEnum, double> globalStats,
            double value1,
            double value2,
            bool isPercent,
            string title,
            string value1Tooltip,
            string value2Tooltip,
            string? value1Link,
            string? value2Link,
            bool invertColors = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(0);
            builder.AddComponentParameter(1, "ShowProgressLine", true);
            builder.AddComponentParameter(2, "GlobalStats", globalStats);
            builder.AddComponentParameter(3, "Value1", value1);
            builder.AddComponentParameter(4, "Value2", value2);
            // The selector is chosen once per call. Percent values are scaled by 100 before
            // formatting, so 0.4567 becomes "45.67". Other values are formatted as they are, so
            // 1.234 becomes "1.23". ToString uses the current culture, so the decimal separator
            // follows it.
            builder.AddComponentParameter(5, "DisplayValueSelector", isPercent
                ? new Func<double, string>(v => (v * 100.0).ToString("F2"))
                : new Func<double, string>(v => v.ToString("F2")));
            builder.AddComponentParameter(6, "Title", title);
            // The % suffix is added only together with the scaling selector, so a fraction is
            // never shown with a suffix but without the ×100 scaling.
            if (isPercent)
            {
                builder.AddComponentParameter(7, "Suffix", "%");
            }
            builder.AddComponentParameter(8, "Value1Tooltip", value1Tooltip);
            builder.AddComponentParameter(9, "Value2Tooltip", value2Tooltip);
            // Each link is checked separately, so a row could link one side only. In the calls
            // shown, both links are null or both are set.
            if (value1Link != null)
            {
                builder.AddComponentParameter(10, "Value1Link", value1Link);
            }
            if (value2Link != null)
            {
                builder.AddComponentParameter(11, "Value2Link", value2Link);
            }
            // The bars use the same SeriesColor1 and SeriesColor2 as the radar, so each player
            // keeps one color across both views.
            builder.AddComponentParameter(12, "Player1Color", SeriesColor1);
            builder.AddComponentParameter(13, "Player2Color", SeriesColor2);
            if (invertColors)
            {
                builder.AddComponentParameter(14, "InvertColors", true);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Forwards to PageRoutes.BuildSearchGamesUrl with the player's role list. The nullable
        /// flags stay null unless a caller names them, so each row passes only the conditions it
        /// sets. The trailing argument is always null here.
        /// </summary>
        private static string BuildSearchLink(
            string baseUrl,
            IndividualPlayerRoleStatisticsDto statistics,
            AddPointsFilterEnum? addPointsFilter,
            double minAddPoints,
            bool? isWin = null,
            bool? isFirstBlood = null,
            bool? isSheriffKilled = null)
        {
            return PageRoutes.BuildSearchGamesUrl(baseUrl, addPointsFilter, GetRoles(statistics), minAddPoints, isWin, isFirstBlood, isSheriffKilled, null);
        }

        /// <summary>
        /// Wraps the DTO's role in a one-element list, or returns an empty list when Role has no
        /// value. Either way the caller gets a non-null list.
        /// </summary>
        private static List<MafiaRolesEnum> GetRoles(IndividualPlayerRoleStatisticsDto statistics)
        {
            if (statistics.Role.HasValue)
            {
                return new List<MafiaRolesEnum> { statistics.Role.Value };
            }

            return new List<MafiaRolesEnum>();
        }

        /// <summary>
        /// Runs before each render that follows a parameter update, including the first one. The
        /// base implementation runs first, then the radar lists are rebuilt from the new DTOs and
        /// dictionaries.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            BuildRadarStats();
        }

        /// <summary>
        /// Clears both lists and refills them in a fixed order that sets the radar's axis order.
        /// Without the Clear calls, every parameter update would append duplicate axes. Each block
        /// adds to both lists under the same null check, which keeps the two series the same length
        /// with matching labels at each index.
        /// </summary>
        private void BuildRadarStats()
        {
            statsForRadar1.Clear();
            statsForRadar2.Clear();

            if (WinRateGlobalStatistics != null)
            {
                // Both players are ranked against the same dictionary, so their axis values share
                // one scale. Percentage fields are divided by 100 first, the same scale the bar
                // rows pass to the comparison component.
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.WinRate / 100.0, WinRateGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.WinRate / 100.0, WinRateGlobalStatistics);
                statsForRadar1.Add(("Винрейт", "Винрейт", pct1));
                statsForRadar2.Add(("Винрейт", "Винрейт", pct2));
            }
            
            if (GamesWithHighAddPointsRateGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.GamesWithHighAddPointsRate / 100.0, GamesWithHighAddPointsRateGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.GamesWithHighAddPointsRate / 100.0, GamesWithHighAddPointsRateGlobalStatistics);
                // The first label is the full metric name and the second is the short axis label.
                statsForRadar1.Add(("% игр с высоким доп.баллом", "%(++)", pct1));
                statsForRadar2.Add(("% игр с высоким доп.баллом", "%(++)", pct2));
            }
            
            if (GamesWithAddPointsRateGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.GamesWithAddPointsRate / 100.0, GamesWithAddPointsRateGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.GamesWithAddPointsRate / 100.0, GamesWithAddPointsRateGlobalStatistics);
                statsForRadar1.Add(("% игр с доп.баллом", "%(+)", pct1));
                statsForRadar2.Add(("% игр с доп.баллом", "%(+)", pct2));
            }
            
            if (AverageAddPointsGlobalStatistics != null)
            {
                // Averages go to the ranking unscaled, the same values the average bar rows show.
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.AverageBonus, AverageAddPointsGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.AverageBonus, AverageAddPointsGlobalStatistics);
                statsForRadar1.Add(("Средний доп", "M(+)", perc1));
                statsForRadar2.Add(("Средний доп", "M(+)", perc2));
            }
            
            if (WinGamesWithAddPointsRateGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.GamesWithAddPointsWinRate / 100.0, WinGamesWithAddPointsRateGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.GamesWithAddPointsWinRate / 100.0, WinGamesWithAddPointsRateGlobalStatistics);
                statsForRadar1.Add(("% побед с доп. баллом", "%(Поб+)", pct1));
                statsForRadar2.Add(("% побед с доп. баллом", "%(Поб+)", pct2));
            }
            
            if (AverageAddPointsWinGlobalStatistics != null)
            {
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.AverageBonusWon, AverageAddPointsWinGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.AverageBonusWon, AverageAddPointsWinGlobalStatistics);
                statsForRadar1.Add(("Средний доп при победе", "M(Поб)", perc1));
                statsForRadar2.Add(("Средний доп при победе", "M(Поб)", perc2));
            }
            
            if (LostGamesWithAddPointsRateGlobalStatistics != null)
            {
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.GamesWithAddPointsLostRate / 100.0, LostGamesWithAddPointsRateGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.GamesWithAddPointsLostRate / 100.0, LostGamesWithAddPointsRateGlobalStatistics);
                statsForRadar1.Add(("% поражений с доп. баллом", "%(Пор+)", perc1));
                statsForRadar2.Add(("% поражений с доп. баллом", "%(Пор+)", perc2));
            }
            
            if (AverageAddPointsLostGlobalStatistics != null)
            {
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.AverageBonusLost, AverageAddPointsLostGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.AverageBonusLost, AverageAddPointsLostGlobalStatistics);
                statsForRadar1.Add(("Средний доп при поражении", "M(Пор)", perc1));
                statsForRadar2.Add(("Средний доп при поражении", "M(Пор)", perc2));
            }
            
            if (FirstBloodGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.FirstBloodRate / 100.0, FirstBloodGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.FirstBloodRate / 100.0, FirstBloodGlobalStatistics);
                statsForRadar1.Add(("% ПУ", "ПУ", pct1));
                statsForRadar2.Add(("% ПУ", "ПУ", pct2));
            }
            
            if (WinRateFirstBloodGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.WinRateInFirstBloodGames / 100.0, WinRateFirstBloodGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.WinRateInFirstBloodGames / 100.0, WinRateFirstBloodGlobalStatistics);
                statsForRadar1.Add(("Винрейт ПУ", "WR ПУ", pct1));
                statsForRadar2.Add(("Винрейт ПУ", "WR ПУ", pct2));
            }
            
            if (WinRateNotFirstBloodGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.WinRateInNotFirstBloodGames / 100.0, WinRateNotFirstBloodGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.WinRateInNotFirstBloodGames / 100.0, WinRateNotFirstBloodGlobalStatistics);
                statsForRadar1.Add(("Винрейт неПУ", "WR неПУ", pct1));
                statsForRadar2.Add(("Винрейт неПУ", "WR неПУ", pct2));
            }
            
            if (AverageAddPointsFirstBloodGlobalStatistics != null)
            {
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.AverageBonusInFirstBloodGames, AverageAddPointsFirstBloodGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.AverageBonusInFirstBloodGames, AverageAddPointsFirstBloodGlobalStatistics);
                statsForRadar1.Add(("Средний балл ПУ", "M ПУ", perc1));
                statsForRadar2.Add(("Средний балл ПУ", "M ПУ", perc2));
            }
            
            if (AverageAddPointsNotFirstBloodGlobalStatistics != null)
            {
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.AverageBonusInNotFirstBloodGames, AverageAddPointsNotFirstBloodGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.AverageBonusInNotFirstBloodGames, AverageAddPointsNotFirstBloodGlobalStatistics);
                statsForRadar1.Add(("Средний балл неПУ", "M неПУ", perc1));
                statsForRadar2.Add(("Средний балл неПУ", "M неПУ", perc2));
            }
            
            if (GamesWithNegativePointsRateGlobalStatistics != null)
            {
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.GamesWithNegativePointsRate / 100.0, GamesWithNegativePointsRateGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.GamesWithNegativePointsRate / 100.0, GamesWithNegativePointsRateGlobalStatistics);
                // The ranked value is subtracted from 100, so this axis reads as games without a
                // minus: a value of 30 becomes 70. The short label is a dash, unlike the text
                // labels used by the other axes.
                statsForRadar1.Add(("% игр без минуса", "—", 100.0 - pct1));
                statsForRadar2.Add(("% игр без минуса", "—", 100.0 - pct2));
            }

            if (LxGlobalStatistics != null)
            {
                // LxRate is ranked unscaled, as in its bar row.
                double perc1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.LxRate, LxGlobalStatistics);
                double perc2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.LxRate, LxGlobalStatistics);
                statsForRadar1.Add(("Средний Лучший Ход", "ЛХ", perc1));
                statsForRadar2.Add(("Средний Лучший Ход", "ЛХ", perc2));
            }

            if (SheriffKillRateGlobalStatistics != null)
            {
                // Sheriff-kill rate is the last axis added, so it is also the last entry in both
                // series.
                double pct1 = RankingHelper.GetInterpolatedPercentile<double>(Statistics1.SheriffKillRate / 100.0, SheriffKillRateGlobalStatistics);
                double pct2 = RankingHelper.GetInterpolatedPercentile<double>(Statistics2.SheriffKillRate / 100.0, SheriffKillRateGlobalStatistics);
                statsForRadar1.Add(("% убийств шерифа в первую ночь", "Ш ПУ", pct1));
                statsForRadar2.Add(("% убийств шерифа в первую ночь", "Ш ПУ", pct2));
            }
        }
        
        /// <summary>
        /// The defaults reference CSS custom properties, so the colors come from the stylesheet
        /// unless a parent passes other values. Both colors go to the radar and to every bar row.
        /// </summary>
        [Parameter]
        public string SeriesColor1 { get; set; } = "var(--roles-compare-player1-accent-color)";
        [Parameter]
        public string SeriesColor2 { get; set; } = "var(--roles-compare-player2-accent-color)";
    }
}
