/*
 * Gathers everything a player's statistics page shows into one object: the player and their own
 * figures, then arrays of results with other players and with referees. Every array starts empty,
 * so a page for a player with no such games reads empty lists rather than null.
 */
namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// A player's statistics page: the player's own figures plus the top-3 partners, opponents and
/// referees. The Top3 lists named Red/Black give the player's team first, the partner's second.
/// </summary>
public class PlayerStatisticsDto
{
    public MafiaPlayerInfoDto Player { get; set; } = new();
    public IndividualPlayerStatisticsDto IndividualStatistics { get; set; } = new();

    public PlayersPairCustomResultDto[] Top3Games { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3Win { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3Loose { get; set; } = [];
    /// <summary>
    /// The SameTeam and DifTeam arrays split the same kind of results by whether the two players
    /// were on one team or on opposing ones.
    /// </summary>
    public PlayersPairCustomResultDto[] Top3WinSameTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3LooseSameTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3WinDifTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3LooseDifTeam { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedRedWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedRedLoose { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedBlackWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3RedBlackLoose { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackBlackWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackBlackLoose { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackRedWin { get; set; } = [];
    public PlayersPairCustomResultDto[] Top3BlackRedLoose { get; set; } = [];

    /// <summary>
    /// Each referee entry's AveragePoints is the player's average extra points in games judged by
    /// that referee.
    /// </summary>
    public PlayerRefereePairCustomResultDto[] Top3Referees { get; set; } = [];
    public PlayerRefereePairCustomResultDto[] Top3RefereesGameWon { get; set; } = [];
    public PlayerRefereePairCustomResultDto[] Top3RefereesGameLost { get; set; } = [];
}
