namespace CalnoLix.Models.DTOs;

public enum TournamentAchievementMetric
{
}
