namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// Games of the main player at one table with OpponentPlayer; WinRate is a percentage (0–100).
/// </summary>
public class PlayersPairCustomResultDto
{
    public MafiaPlayerInfoDto OpponentPlayer { get; set; } = new();
    public int TotalGamesCount { get; set; }
    public int WinsCount { get; set; }
    public int LoosesCount { get; set; }
    public double WinRate { get; set; }
}
