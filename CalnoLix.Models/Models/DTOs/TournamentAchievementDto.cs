namespace CalnoLix.Models.DTOs;

public class TournamentAchievementDto
{
}
