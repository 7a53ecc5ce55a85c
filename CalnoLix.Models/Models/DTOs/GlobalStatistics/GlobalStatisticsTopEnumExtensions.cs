namespace CalnoLix.Models.DTOs.GlobalStatistics;

public static class GlobalStatisticsTopEnumExtensions
{
    private static readonly GlobalStatisticsTopEnum[] Thresholds =
    [
        GlobalStatisticsTopEnum.Top1,
        GlobalStatisticsTopEnum.Top5,
        GlobalStatisticsTopEnum.Top10,
        GlobalStatisticsTopEnum.Top25,
        GlobalStatisticsTopEnum.Top50,
        GlobalStatisticsTopEnum.Top75,
        GlobalStatisticsTopEnum.Top90
    ];

    /// <summary>
    /// Finds the best percentile group whose threshold the value reaches. With descending (more is
    /// better) the value must be at least the threshold, otherwise at most. Thresholds missing from
    /// the dictionary are skipped. Zero or negative values mean "no data" and give Top100.
    /// </summary>
    public static GlobalStatisticsTopEnum GetTopPositionInGlobalStatistics(
        this Dictionary<GlobalStatisticsTopEnum, double> values,
        double value,
        bool descending = true)
    {
        if (value <= double.Epsilon)
        {
            return GlobalStatisticsTopEnum.Top100;
        }

        foreach (var threshold in Thresholds)
        {
            if (!values.TryGetValue(threshold, out var thresholdValue))
            {
                continue;
            }

            if (descending ? value >= thresholdValue : value <= thresholdValue)
            {
                return threshold;
            }
        }

        return GlobalStatisticsTopEnum.Top100;
    }

    /// <summary>
    /// Badge text such as "топ 10%"; Top100 gives an empty string.
    /// </summary>
    public static string ConvertTopPercentToString(this GlobalStatisticsTopEnum topPosition)
    {
        return topPosition < GlobalStatisticsTopEnum.Top100
            ? $"топ {GetPercent(topPosition)}%"
            : string.Empty;
    }

    /// <summary>
    /// CSS class of the badge, e.g. "top10" or "top10-solid"; Top100 gets no class. The class
    /// depends on the position only: isRateNotPercent (a metric that is a plain rate, not a
    /// percentage) does not change it.
    /// </summary>
    public static string GetClassForTopPosition(this GlobalStatisticsTopEnum topPosition, bool solid = false, bool isRateNotPercent = false)
    {
        if (topPosition >= GlobalStatisticsTopEnum.Top100)
        {
            return string.Empty;
        }

        var cssClass = $"top{GetPercent(topPosition)}";

        return solid ? cssClass + "-solid" : cssClass;
    }

    /// <summary>
    /// The percentage of the group a position falls in: the smallest threshold not below it.
    /// </summary>
    private static int GetPercent(GlobalStatisticsTopEnum topPosition)
    {
        foreach (var threshold in Thresholds)
        {
            if (topPosition <= threshold)
            {
                return (int)threshold;
            }
        }

        return (int)GlobalStatisticsTopEnum.Top100;
    }
}
