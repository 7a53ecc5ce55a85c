namespace CalnoLix.Utils;

/// <summary>
/// Five levels of a tournament Elo metric, cut at the scale's P25, P50, P75 and P90.
/// </summary>
public static class TournamentPreviewEloMetricScale
{
    private static readonly string[] LevelNames =
    [
        "Ниже 25% турниров",
        "25–50% турниров",
        "50–75% турниров",
        "75–90% турниров",
        "Выше 90% турниров"
    ];

    /// <summary>0 below P25, 1 below P50, 2 below P75, 3 up to P90, 4 above P90.</summary>
    public static int GetLevelIndex(double value, TournamentPreviewEloMetricScaleDefinition scale)
    {
        if (value < scale.P25)
            return 0;
        if (value < scale.P50)
            return 1;
        if (value < scale.P75)
            return 2;
        if (value <= scale.P90)
            return 3;
        return 4;
    }

    public static string GetLevelName(int levelIndex) =>
        LevelNames[Math.Clamp(levelIndex, 0, LevelNames.Length - 1)];
}
