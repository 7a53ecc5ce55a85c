using CalnoLix.Models;

namespace CalnoLix.WebUI.Helpers;

/// <summary>
/// What the sample count shown beside a metric's sample players counts. Metric keys have the form
/// "Scope.PropertyName" (e.g. "Global.TotalEloGlobalStatistics", "Sheriff.AvgAddPointsFIIM").
/// </summary>
public static class GlobalStatisticsMetricMetadata
{
    private const string GamesLabel = "Игр";
    private const string TournamentsLabel = "Турниров";
    private const string AddPointsGamesLabel = "Игр с допами";

    /// <summary>
    /// Elo, tournament counts, placement rates and relative places are counted in tournaments;
    /// average add points in games that carry add points; everything else in games.
    /// </summary>
    public static string GetCountLabel(string? propertyName)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
            return GamesLabel;

        if (Contains(propertyName, "Elo")
            || Contains(propertyName, "Tournament")
            || Contains(propertyName, "Placement")
            || Contains(propertyName, "RelativePlace"))
            return TournamentsLabel;

        if (Contains(propertyName, "AvgAddPoints") || Contains(propertyName, "AverageAddPoints"))
            return AddPointsGamesLabel;

        return GamesLabel;
    }

    public static string GetCountLabelFromMetricKey(string? metricKey)
    {
        if (string.IsNullOrWhiteSpace(metricKey))
            return GamesLabel;

        var dot = metricKey.LastIndexOf('.');
        return GetCountLabel(dot >= 0 ? metricKey[(dot + 1)..] : metricKey);
    }

    /// <summary>
    /// The label for an average add points metric, naming the organization when exactly one is
    /// selected; null for any other metric (the caller's default label then applies).
    /// </summary>
    public static string? TryGetAvgAddPointsCountLabel(PlayerMetricTypeEnum metric, MafiaOrganizations[]? organizations)
    {
        if (!metric.ToString().StartsWith("AverageAddPoints", StringComparison.Ordinal))
            return null;

        return organizations is { Length: 1 }
            ? $"{AddPointsGamesLabel} ({organizations[0]})"
            : AddPointsGamesLabel;
    }

    private static bool Contains(string text, string part) => text.Contains(part, StringComparison.OrdinalIgnoreCase);
}
