/*
 * Holds a player's current and peak Elo for three spans: all time, the current season and last
 * year.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class GetPlayerMainEloRatingsQueryResult
{
    public CurrentAndMaxEloDto GlobalCurrentAndMaxElo { get; set; } = new();
    public CurrentAndMaxEloDto CurrentSeasonCurrentAndMaxElo { get; set; } = new();
    public CurrentAndMaxEloDto LastYearCurrentAndMaxElo { get; set; } = new();
}
