namespace CalnoLix.Models;

public static class PlayerMetricTypeEnumExtensions
{
    /// <summary>
    /// "%" for the rate metrics (shares of games), an empty string for the point averages and
    /// the ЛХ score, which are shown as plain numbers.
    /// </summary>
    public static string GetDefaultSuffix(this PlayerMetricTypeEnum metricType) => metricType switch
    {
        PlayerMetricTypeEnum.AverageAddPoints
            or PlayerMetricTypeEnum.AverageAddPointsFirstBlood
            or PlayerMetricTypeEnum.AverageAddPointsNotFirstBlood
            or PlayerMetricTypeEnum.AverageAddPointsWin
            or PlayerMetricTypeEnum.AverageAddPointsLost
            or PlayerMetricTypeEnum.Lx => string.Empty,
        _ => "%"
    };
}
