/*
 * Holds fifteen arrays of pair rows, one per combination of outcome, team relation and team
 * colours. Each array starts empty, so a list that is never assigned reads as empty rather than
 * null.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// The top partners and opponents of a player for each outcome. In the Red/Black lists the
/// player's own team comes first, the partner's second.
/// </summary>
public class SelectPlayerPairsOverviewQueryResult
{
    public PlayersPairCustomResultDto[] Top3Games { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3Win { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3Loose { get; set; } = [];
    /// <summary>
    /// The SameTeam and DifTeam pairs split the same outcomes by whether the partner shared the
    /// player's team.
    /// </summary>
    public PlayersPairCustomResultDto[] Top3WinSameTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3LooseSameTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3WinDifTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3LooseDifTeam { get; set; } = [];
    /// <summary>
    /// By the order rule above, RedBlack means the player was red and the partner black, and
    /// BlackRed means the reverse.
    /// </summary>
    public PlayersPairCustomResultDto[] Top3RedRedWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedRedLoose { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedBlackWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedBlackLoose { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackBlackWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackBlackLoose { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackRedWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackRedLoose { get; set; } = [];
}
