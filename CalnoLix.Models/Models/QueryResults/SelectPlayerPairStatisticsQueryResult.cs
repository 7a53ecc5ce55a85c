/*
 * Holds player pair statistics as an array that defaults to empty.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.QueryResults;

public class SelectPlayerPairStatisticsQueryResult
{
    public PlayersPairCustomResultDto[] PlayersPairStatistics { get; set; } = [];
}
