namespace CalnoLix.Models.DTOs.ComparePlayers;

/// <summary>
/// A short comparison of two players: games together, how they did as partners on each team
/// (win rates are percentages, 0–100) and a best game for each case, if there is one.
/// </summary>
public class SmallPlayersComparisonResultDto
{
    public MafiaPlayerInfoDto Player1 { get; set; } = new();
    public MafiaPlayerInfoDto Player2 { get; set; } = new();

    public int TotalGames { get; set; }
    public MafiaGameDto? BestGame { get; set; }

    public int GamesRedRed { get; set; }
    public double WinRateRedRed { get; set; }
    public MafiaGameDto? BestRedRedGame { get; set; }

    public int GamesBlackBlack { get; set; }
    public double WinRateBlackBlack { get; set; }
    public MafiaGameDto? BestBlackBlackGame { get; set; }
}
