/*
 * Base class that each per-role class (all roles, citizen, sheriff, mafia, don) extends with its
 * own dictionaries, and that GlobalStatisticsDto also uses as is for red games;
 * GetTopPositionInGlobalStatistics turns a player's value into a group by walking Top1 through
 * Top90 in one of these dictionaries.
 */
namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// Percentile thresholds (see GlobalStatisticsTopEnum) of the per-role metrics shared by every
/// role. Rates are fractions (0.42 = 42%). A null dictionary means the statistic is not available.
/// The AvgAddPoints* thresholds are per organization, as average additional points differ between
/// the organizations' scoring rules.
/// </summary>
public class BaseRoleGlobalStatisticsDto
{
    /// <summary>
    /// Example: with Top1 = 0.70 and Top5 = 0.60 stored, a win rate of 0.65 looked up with
    /// descending set misses Top1 and reaches Top5; a threshold missing from the dictionary is
    /// skipped, and Top100 comes back when none is reached.
    /// </summary>
    public Dictionary<GlobalStatisticsTopEnum, double>? WinRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? WinRateFirstBloodGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? WinRateNotFirstBloodGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? GamesWithAddPointsRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? GamesWithHighAddPointsRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? WinGamesWithAddPointsRateGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? LostGamesWithAddPointsRateGlobalStatistics { get; set; }
    /// <summary>
    /// The lookup's descending flag sets the direction: with descending false, a value must be at
    /// or below a threshold, so the caller chooses the flag per metric.
    /// </summary>
    public Dictionary<GlobalStatisticsTopEnum, double>? GamesWithNegativePointsRateGlobalStatistics { get; set; }

    /// <summary>
    /// There is one dictionary per organization for the same metric, so a caller must pick the one
    /// for the organization it is scoring; the lookup gives Top100 for any average of zero or less.
    /// </summary>
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsIMafia { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsFIIM { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsEmotionGames { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsMafGame { get; set; }

    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsFirstBloodIMafia { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsFirstBloodFIIM { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsFirstBloodEmotionGames { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsFirstBloodMafGame { get; set; }

    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsNotFirstBloodIMafia { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsNotFirstBloodFIIM { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsNotFirstBloodEmotionGames { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsNotFirstBloodMafGame { get; set; }

    /// <summary>
    /// Every group repeats the same four-organization split, so adding an organization means adding
    /// a property to each group.
    /// </summary>
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsWinIMafia { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsWinFIIM { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsWinEmotionGames { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsWinMafGame { get; set; }

    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsLostIMafia { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsLostFIIM { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsLostEmotionGames { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? AvgAddPointsLostMafGame { get; set; }
}
