/*
 * Bundles a player card's data: the required player, optional all-time and season Elo, and
 * first-game date.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public class PlayerCardInfo
{
    public required MafiaPlayerInfoDto Player { get; set; }
    public CurrentAndMaxEloDto? GlobalCurrentAndMaxElo { get; set; }
    public CurrentAndMaxEloDto? CurrentSeasonCurrentAndMaxElo { get; set; }
    public DateTime? FirstGameDate { get; set; }
}
