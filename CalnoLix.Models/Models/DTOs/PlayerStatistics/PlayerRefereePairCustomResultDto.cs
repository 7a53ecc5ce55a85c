namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// Games of a player judged by Referee, with the player's average extra points in them.
/// </summary>
public class PlayerRefereePairCustomResultDto
{
    public MafiaPlayerInfoDto Referee { get; set; } = new();
    public int GamesCount { get; set; }
    public double AveragePoints { get; set; }
}
