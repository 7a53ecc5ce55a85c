using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.DTOs.PlayerAssistent;

/// <summary>
/// An opponent of the main player at a tournament: the opponent's statistics and, when they have
/// met, how they did against the main player.
/// </summary>
public class MainPlayerPairStatisticsDto
{
    public MainPlayerPairStatisticsDto()
    {
    }

    public MainPlayerPairStatisticsDto(
        int PairCount,
        IndividualPlayerStatisticsDto Statistics,
        PlayersComparisonResultDto? VsMainPlayerStatistics)
    {
        this.PairCount = PairCount;
        OpponentPlayerStatistics = Statistics;
        this.VsMainPlayerStatistics = VsMainPlayerStatistics;
    }

    /// <summary>
    /// Games the opponent and the main player played at one table.
    /// </summary>
    public int PairCount { get; set; }
    public IndividualPlayerStatisticsDto OpponentPlayerStatistics { get; set; } = new();
    public PlayersComparisonResultDto? VsMainPlayerStatistics { get; set; }
}
