/*
 * Shows a side-by-side comparison of two players on seven statistics: experience, current Elo,
 * tournament count, average relative place, and top-1, top-3 and top-10 rates. Each player's raw
 * value is ranked against the global distribution for that statistic via
 * RankingHelper.GetInterpolatedPercentile. OnParametersSet fills two parallel radar lists.
 * BuildRenderTree then draws a radar chart from those lists and a column of horizontal comparison
 * rows fed the raw values and the global dictionaries. The radar lists are the only mutable state;
 * they are rebuilt on every parameter set, so rendering always reads values derived from the
 * current parameters.
 */
#pragma warning disable CS9124 // Параметр сопоставляется с полем или свойством. Копия параметра используется, а не значение параметра.
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.ComparePlayers.Roles;
using CalnoLix.WebUI.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Globalization;

namespace CalnoLix.WebUI.Components.ComparePlayers.General;

public class ReusableCompareNonRoleStatisticsComponent : BaseViewComponent
{
    /// <summary>
    /// Both players' statistics are dereferenced without null checks in the derived properties, in
    /// BuildRadarStats and in the render tree, so both must be supplied. GlobalStatistics is mostly
    /// read through ?. so a missing global object only drops the matching radar axes.
    /// </summary>
    [Parameter] public required IndividualPlayerStatisticsDto Player1Statistics { get; set; }
    [Parameter] public required IndividualPlayerStatisticsDto Player2Statistics { get; set; }
    [Parameter] public required GlobalStatisticsDto GlobalStatistics { get; set; }
    [Parameter] public required string Player1Name { get; set; }
    [Parameter] public required string Player2Name { get; set; }


    #region Стаж

    private DateTime? FirstGameDate1 => Player1Statistics.FirstGameDate;
    private DateTime? FirstGameDate2 => Player2Statistics.FirstGameDate;

    /// <summary>
    /// Years are days elapsed divided by 365, with leap days ignored, so a first game 730 days
    /// before today gives 2.0. A player with no first-game date gets 0.
    /// </summary>
    private double YearsPlayed1 => FirstGameDate1.HasValue ? (DateTime.Today - FirstGameDate1.Value).TotalDays / 365.0 : 0;
    private double YearsPlayed2 => FirstGameDate2.HasValue ? (DateTime.Today - FirstGameDate2.Value).TotalDays / 365.0 : 0;

    /// <summary>
    /// Converts each start year in the global statistics into years elapsed since 1 January of that
    /// year, on the same days/365 scale as YearsPlayed1/2. For example, a 1 January 1095 days ago
    /// gives 3.0. The whole expression is null when GlobalStatistics is null. Because this is an
    /// expression-bodied property, every access builds a new dictionary from the current date.
    /// </summary>
    private Dictionary<GlobalStatisticsTopEnum, double>? YearsPlayedGlobalStatistics => GlobalStatistics?.YearStartedGlobalStatistics
        .ToDictionary(
            v => v.Key,
            v => (DateTime.Today - new DateTime(v.Value, 1, 1)).TotalDays / 365
        );

    /// <summary>
    /// Shows the first-game date as year-month-day. When the date is missing it is empty, and the
    /// row then gets an empty tooltip string.
    /// </summary>
    private string FirstGameTooltip1 => FirstGameDate1.HasValue
        ? $"с {FirstGameDate1.Value:yyyy-MM-dd}"
        : string.Empty;

    private string FirstGameTooltip2 => FirstGameDate2.HasValue
        ? $"с {FirstGameDate2.Value:yyyy-MM-dd}"
        : string.Empty;

    #endregion


    #region Текущий Elo

    /// <summary>
    /// A missing Elo chain or EloAfter becomes 0, and the cast makes the value fit the double-typed
    /// percentile lookup and comparison row. For example, EloAfter 1500 gives 1500.0.
    /// </summary>
    private double CurrentEloAfter1 => (double)(Player1Statistics.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter ?? 0);
    private double CurrentEloAfter2 => (double)(Player2Statistics.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter ?? 0);

    /// <summary>
    /// The tournament name is read again through plain member access; the pattern test on the same
    /// chain has already ruled out nulls along it.
    /// </summary>
    private string CurrentEloTooltip1 => Player1Statistics.GlobalCurrentAndMaxElo?.CurrentElo?.Tournament is not null
        ? $"После {Player1Statistics.GlobalCurrentAndMaxElo.CurrentElo.Tournament.Name}"
        : string.Empty;

    private string CurrentEloTooltip2 => Player2Statistics.GlobalCurrentAndMaxElo?.CurrentElo?.Tournament is not null
        ? $"После {Player2Statistics.GlobalCurrentAndMaxElo.CurrentElo.Tournament.Name}"
        : string.Empty;

    #endregion


    #region Среднее Место

    /// <summary>
    /// The percentage is divided by 100 and negated, so a better (smaller) place becomes a larger
    /// number and the percentile lookup can treat larger as better. For example, 25 becomes -0.25
    /// and 10 becomes -0.10, and -0.10 ranks higher.
    /// </summary>
    private double InvertedAverageRelativePlace1 => -(Player1Statistics.AverageRelativePlace / 100);
    private double InvertedAverageRelativePlace2 => -(Player2Statistics.AverageRelativePlace / 100);

    /// <summary>
    /// The global values are only negated, not divided by 100, so they must already use the
    /// fractional scale that InvertedAverageRelativePlace1/2 produce. Like
    /// YearsPlayedGlobalStatistics, this is null when GlobalStatistics is null and is rebuilt on
    /// every access.
    /// </summary>
    private Dictionary<GlobalStatisticsTopEnum, double>? InvertedAverageRelativePlaceGlobalStatistics => GlobalStatistics?.AverageRelativePlaceGlobalStatistics
        .ToDictionary(
            v => v.Key,
            v => -v.Value
        );

    #endregion


    /// <summary>
    /// The base call runs first, then the radar lists are rebuilt from the newly set parameters
    /// before the next BuildRenderTree reads them.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        BuildRadarStats();
    }

    /// <summary>
    /// Each tuple is an axis name, a short label and the percentile value. The lists are created
    /// once and cleared and refilled rather than replaced.
    /// </summary>
    private List<(string name, string subName, double value)> statsForRadar1 = [];
    private List<(string name, string subName, double value)> statsForRadar2 = [];

    /// <summary>
    /// Each block adds one axis to both lists only when its global distribution is present, so the
    /// radar has between zero and seven axes. Both lists always get the same axes in the same
    /// order, which keeps the two series aligned axis by axis.
    /// </summary>
    private void BuildRadarStats()
    {
        statsForRadar1.Clear();
        statsForRadar2.Clear();

        // Reading this property builds the global dictionary twice more inside the block, once per
        // player call, each time from the current date.
        if (YearsPlayedGlobalStatistics != null)
        {
            double value1 = RankingHelper.GetInterpolatedPercentile(YearsPlayed1, YearsPlayedGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(YearsPlayed2, YearsPlayedGlobalStatistics);
            statsForRadar1.Add(("Стаж", "Стаж", value1));
            statsForRadar2.Add(("Стаж", "Стаж", value2));
        }

        // Both players are ranked against the same Elo distribution; a player with no Elo is
        // ranked as 0.
        if (GlobalStatistics?.TotalEloGlobalStatistics != null)
        {
            double value1 = RankingHelper.GetInterpolatedPercentile(CurrentEloAfter1, GlobalStatistics.TotalEloGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(CurrentEloAfter2, GlobalStatistics.TotalEloGlobalStatistics);
            statsForRadar1.Add(("Текущий Elo", "Elo", value1));
            statsForRadar2.Add(("Текущий Elo", "Elo", value2));
        }

        // TotalTournamentsCount is passed to the same helper as the double-valued statistics; the
        // count itself is not scaled.
        if (GlobalStatistics?.TournamentsCountGlobalStatistics != null)
        {
            double value1 = RankingHelper.GetInterpolatedPercentile(Player1Statistics.TotalTournamentsCount, GlobalStatistics.TournamentsCountGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(Player2Statistics.TotalTournamentsCount, GlobalStatistics.TournamentsCountGlobalStatistics);
            statsForRadar1.Add(("Количество турниров", "Турниры", value1));
            statsForRadar2.Add(("Количество турниров", "Турниры", value2));
        }

        // The inverted values and the inverted distribution are used together so that "higher is
        // better" holds on this axis as on the others.
        if (InvertedAverageRelativePlaceGlobalStatistics != null)
        {
            double value1 = RankingHelper.GetInterpolatedPercentile(InvertedAverageRelativePlace1, InvertedAverageRelativePlaceGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(InvertedAverageRelativePlace2, InvertedAverageRelativePlaceGlobalStatistics);
            statsForRadar1.Add(("Среднее место (30+)", "Место", value1));
            statsForRadar2.Add(("Среднее место (30+)", "Место", value2));
        }

        if (GlobalStatistics?.Top1PlacementRateGlobalStatistics != null)
        {
            // Rates are scaled from percent to fraction before lookup, so 12.5 becomes 0.125,
            // matching the scale of the global top-placement distributions. The top-3 and top-10
            // blocks apply the same scaling.
            double x1 = Player1Statistics.Top1Rate / 100;
            double x2 = Player2Statistics.Top1Rate / 100;

            double value1 = RankingHelper.GetInterpolatedPercentile(x1, GlobalStatistics.Top1PlacementRateGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(x2, GlobalStatistics.Top1PlacementRateGlobalStatistics);
            statsForRadar1.Add(("ТОП 1", "Top1", value1));
            statsForRadar2.Add(("ТОП 1", "Top1", value2));
        }

        if (GlobalStatistics?.Top3PlacementRateGlobalStatistics != null)
        {
            double x1 = Player1Statistics.Top3Rate / 100;
            double x2 = Player2Statistics.Top3Rate / 100;

            double value1 = RankingHelper.GetInterpolatedPercentile(x1, GlobalStatistics.Top3PlacementRateGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(x2, GlobalStatistics.Top3PlacementRateGlobalStatistics);
            statsForRadar1.Add(("ТОП 3", "Top3", value1));
            statsForRadar2.Add(("ТОП 3", "Top3", value2));
        }

        if (GlobalStatistics?.Top10PlacementRateGlobalStatistics != null)
        {
            double x1 = Player1Statistics.Top10Rate / 100;
            double x2 = Player2Statistics.Top10Rate / 100;

            double value1 = RankingHelper.GetInterpolatedPercentile(x1, GlobalStatistics.Top10PlacementRateGlobalStatistics);
            double value2 = RankingHelper.GetInterpolatedPercentile(x2, GlobalStatistics.Top10PlacementRateGlobalStatistics);
            statsForRadar1.Add(("ТОП 10", "Top10", value1));
            statsForRadar2.Add(("ТОП 10", "Top10", value2));
        }
    }

    /// <summary>
    /// These are CSS custom-property references, passed unchanged to the radar chart and to every
    /// comparison row, so both visuals use the same two colours.
    /// </summary>
    [Parameter] public string SeriesColor1 { get; set; } = "var(--roles-compare-player1-accent-color)";
    [Parameter] public string SeriesColor2 { get; set; } = "var(--roles-compare-player2-accent-color)";


    /// <summary>
    /// The tree is built by hand, so every sequence number is a fixed literal unique within the
    /// method; the diffing relies on them staying stable between renders. The open and close calls
    /// must nest exactly: element div, then grid, then two items, then a stack.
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
            // The radar column takes 3 of 12 grid columns on medium screens and 2 on extra-large;
            // the stats column takes 9 and 10, so each row fills 12. On extra-small screens both
            // take the full width and stack.
            gridBuilder.OpenComponent<MudItem>(7);
            gridBuilder.AddComponentParameter(8, "xs", 12);
            gridBuilder.AddComponentParameter(9, "md", 3);
            gridBuilder.AddComponentParameter(10, "xl", 2);
            gridBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(radarBuilder =>
            {
                radarBuilder.OpenComponent<DualSeriesRadarChartComponent>(12);
                // These are the same list instances that BuildRadarStats clears and refills.
                radarBuilder.AddComponentParameter(13, "Player1Stats", statsForRadar1);
                radarBuilder.AddComponentParameter(14, "Player2Stats", statsForRadar2);
                radarBuilder.AddComponentParameter(15, "Player1Name", Player1Name);
                radarBuilder.AddComponentParameter(16, "Player2Name", Player2Name);
                radarBuilder.AddComponentParameter(17, "Player1Color", SeriesColor1);
                radarBuilder.AddComponentParameter(18, "Player2Color", SeriesColor2);
                radarBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<MudItem>(19);
            gridBuilder.AddComponentParameter(20, "xs", 12);
            gridBuilder.AddComponentParameter(21, "md", 9);
            gridBuilder.AddComponentParameter(22, "xl", 10);
            gridBuilder.AddComponentParameter(23, "Class", "d-flex align-items-center");
            gridBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudStack>(25);
                itemBuilder.AddComponentParameter(26, "Spacing", 3);
                itemBuilder.AddComponentParameter(27, "Class", "role-statistics-stack p-2 ml-4 w-100");
                itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    // Стаж
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(29);
                    stackBuilder.AddComponentParameter(30, "ShowProgressLine", true);
                    // Each row gets the raw values plus the global dictionary, not the percentiles
                    // used on the radar. GlobalStats may be null here when global data is missing,
                    // and this row is still rendered.
                    stackBuilder.AddComponentParameter(31, "GlobalStats", YearsPlayedGlobalStatistics);
                    stackBuilder.AddComponentParameter(32, "Value1", YearsPlayed1);
                    stackBuilder.AddComponentParameter(33, "Value2", YearsPlayed2);
                    // Fixed one decimal in the invariant culture, so 3.456 years shows as 3.5 with
                    // a dot separator regardless of the user's locale.
                    stackBuilder.AddComponentParameter(34, "DisplayValueSelector", new Func<double, string>(v => v.ToString("F1", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(35, "Title", "Стаж");
                    stackBuilder.AddComponentParameter(36, "Suffix", " лет");
                    stackBuilder.AddComponentParameter(37, "Value1Tooltip", FirstGameTooltip1);
                    stackBuilder.AddComponentParameter(38, "Value2Tooltip", FirstGameTooltip2);
                    stackBuilder.AddComponentParameter(39, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(40, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();

                    // Текущий Elo
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(41);
                    stackBuilder.AddComponentParameter(42, "ShowProgressLine", true);
                    stackBuilder.AddComponentParameter(43, "GlobalStats", GlobalStatistics?.TotalEloGlobalStatistics);
                    stackBuilder.AddComponentParameter(44, "Value1", CurrentEloAfter1);
                    stackBuilder.AddComponentParameter(45, "Value2", CurrentEloAfter2);
                    // N0 in the invariant culture rounds to a whole number with comma grouping, so
                    // 1534.6 shows as 1,535.
                    stackBuilder.AddComponentParameter(46, "DisplayValueSelector", new Func<double, string>(v => v.ToString("N0", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(47, "Title", "Текущий Elo");
                    stackBuilder.AddComponentParameter(48, "Value1Tooltip", CurrentEloTooltip1);
                    stackBuilder.AddComponentParameter(49, "Value2Tooltip", CurrentEloTooltip2);
                    stackBuilder.AddComponentParameter(50, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(51, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();

                    // Турниры
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<int>>(52);
                    stackBuilder.AddComponentParameter(53, "ShowProgressLine", true);
                    stackBuilder.AddComponentParameter(54, "GlobalStats", GlobalStatistics?.TournamentsCountGlobalStatistics);
                    stackBuilder.AddComponentParameter(55, "Value1", Player1Statistics.TotalTournamentsCount);
                    stackBuilder.AddComponentParameter(56, "Value2", Player2Statistics.TotalTournamentsCount);
                    stackBuilder.AddComponentParameter(57, "DisplayValueSelector", new Func<int, string>(v => v.ToString("N0", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(58, "Title", "Турниров");
                    stackBuilder.AddComponentParameter(59, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(60, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();

                    // Среднее место
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(61);
                    stackBuilder.AddComponentParameter(62, "ShowProgressLine", true);
                    stackBuilder.AddComponentParameter(63, "GlobalStats", InvertedAverageRelativePlaceGlobalStatistics);
                    stackBuilder.AddComponentParameter(64, "Value1", InvertedAverageRelativePlace1);
                    stackBuilder.AddComponentParameter(65, "Value2", InvertedAverageRelativePlace2);
                    // The formatter undoes the inversion for display: -0.2534 becomes 25.34 and is
                    // shown as "25.34" with the % suffix. The comparison still works on the
                    // inverted numbers.
                    stackBuilder.AddComponentParameter(66, "DisplayValueSelector", new Func<double, string>(v => (-v * 100).ToString("F2", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(67, "Title", "Среднее место (30+)");
                    stackBuilder.AddComponentParameter(68, "Suffix", "%");
                    stackBuilder.AddComponentParameter(69, "Value1Tooltip", "Меньше — лучше");
                    stackBuilder.AddComponentParameter(70, "Value2Tooltip", "Меньше — лучше");
                    // Set only on this row, whose tooltips say that smaller is better.
                    stackBuilder.AddComponentParameter(71, "InvertColors", true);
                    stackBuilder.AddComponentParameter(72, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(73, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();

                    // ТОП 1
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(74);
                    stackBuilder.AddComponentParameter(75, "ShowProgressLine", true);
                    stackBuilder.AddComponentParameter(76, "GlobalStats", GlobalStatistics?.Top1PlacementRateGlobalStatistics);
                    // The rate is passed as a fraction to match the global distribution, and the
                    // formatter multiplies it back: 0.125 shows as 12.5 with the % suffix. The
                    // top-3 and top-10 rows follow the same pattern.
                    stackBuilder.AddComponentParameter(77, "Value1", Player1Statistics.Top1Rate / 100);
                    stackBuilder.AddComponentParameter(78, "Value2", Player2Statistics.Top1Rate / 100);
                    stackBuilder.AddComponentParameter(79, "DisplayValueSelector", new Func<double, string>(v => (v * 100).ToString("F1", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(80, "Title", "ТОП 1");
                    stackBuilder.AddComponentParameter(81, "Suffix", "%");
                    stackBuilder.AddComponentParameter(82, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(83, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();

                    // ТОП 3
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(84);
                    stackBuilder.AddComponentParameter(85, "ShowProgressLine", true);
                    stackBuilder.AddComponentParameter(86, "GlobalStats", GlobalStatistics?.Top3PlacementRateGlobalStatistics);
                    stackBuilder.AddComponentParameter(87, "Value1", Player1Statistics.Top3Rate / 100);
                    stackBuilder.AddComponentParameter(88, "Value2", Player2Statistics.Top3Rate / 100);
                    stackBuilder.AddComponentParameter(89, "DisplayValueSelector", new Func<double, string>(v => (v * 100).ToString("F1", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(90, "Title", "ТОП 3");
                    stackBuilder.AddComponentParameter(91, "Suffix", "%");
                    stackBuilder.AddComponentParameter(92, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(93, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();

                    // ТОП 10
                    stackBuilder.OpenComponent<DualHorizontalStatComparisonComponent<double>>(94);
                    stackBuilder.AddComponentParameter(95, "ShowProgressLine", true);
                    stackBuilder.AddComponentParameter(96, "GlobalStats", GlobalStatistics?.Top10PlacementRateGlobalStatistics);
                    stackBuilder.AddComponentParameter(97, "Value1", Player1Statistics.Top10Rate / 100);
                    stackBuilder.AddComponentParameter(98, "Value2", Player2Statistics.Top10Rate / 100);
                    stackBuilder.AddComponentParameter(99, "DisplayValueSelector", new Func<double, string>(v => (v * 100).ToString("F1", CultureInfo.InvariantCulture)));
                    stackBuilder.AddComponentParameter(100, "Title", "ТОП 10");
                    stackBuilder.AddComponentParameter(101, "Suffix", "%");
                    stackBuilder.AddComponentParameter(102, "Player1Color", SeriesColor1);
                    stackBuilder.AddComponentParameter(103, "Player2Color", SeriesColor2);
                    stackBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        // Closes the MudGrid opened before the item fragments; the following CloseElement closes
        // the outer div.
        builder.CloseComponent();

        builder.CloseElement();
    }
}
