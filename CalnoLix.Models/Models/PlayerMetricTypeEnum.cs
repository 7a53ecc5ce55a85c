namespace CalnoLix.Models;

/// <summary>
/// A per-role statistic of a player whose history can be opened in the metric drawer.
/// </summary>
public enum PlayerMetricTypeEnum
{
    WinRate = 0,
    Winrate = WinRate,
    WinRateFirstBlood,
    WinRateNotFirstBlood,
    GamesWithAddPointsRate,
    GamesWithHighAddPointsRate,
    WinGamesWithAddPointsRate,
    LostGamesWithAddPointsRate,
    GamesWithNegativePointsRate,
    FirstBlood,
    SheriffKillRate,
    AverageAddPoints,
    AverageAddPointsFirstBlood,
    AverageAddPointsNotFirstBlood,
    AverageAddPointsWin,
    AverageAddPointsLost,
    Lx,
}
