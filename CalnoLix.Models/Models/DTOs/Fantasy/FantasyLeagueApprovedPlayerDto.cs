/*
 * Holds one player admitted to a fantasy league: who the player is, the single slot they may be
 * picked for, and a set of Starting* figures copied in when the league is prepared; the class only
 * stores these values and computes none of them.
 */
namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>A player admitted to a league, with the statistics frozen when the league was prepared.</summary>
public class FantasyLeagueApprovedPlayerDto
{
    /// <summary>
    /// Has no initializer, so it is null on a new instance until assigned.
    /// </summary>
    public MafiaPlayerInfoDto PlayerInfo { get; set; }

    /// <summary>The slot (1..4) the player may be picked for.</summary>
    public byte PossibleSlot { get; set; }

    public decimal StartingElo { get; set; }

    public int StartingEloPosition { get; set; }

    public decimal StartingEloTotal { get; set; }

    public int StartingEloTotalPosition { get; set; }

    public decimal StartingWinRate { get; set; }

    public decimal StartingWinRateRed { get; set; }

    public decimal StartingWinRateBlack { get; set; }

    public decimal StartingTop3 { get; set; }

    public decimal StartingTop10 { get; set; }

    public int StartingTournamentsCountLast3Month { get; set; }

    public int StartingTournamentsCountLast6Month { get; set; }

    public int StartingTournamentsCountLast12Month { get; set; }

    public decimal StartingFirstKilledRate { get; set; }

    /// <summary>
    /// The only nullable figure here, so it can stay unset while the others default to zero.
    /// </summary>
    public decimal? StartingAvgLx { get; set; }

    public decimal StartingGamesWithAddPointsRate { get; set; }

    public decimal StartingGamesRedWithAddPointsRate { get; set; }

    public decimal StartingGamesBlackWithAddPointsRate { get; set; }
}
