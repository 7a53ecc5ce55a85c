namespace CalnoLix.Models.DTOs.PlayerStatistics;

public enum GamesStatus
{
}
