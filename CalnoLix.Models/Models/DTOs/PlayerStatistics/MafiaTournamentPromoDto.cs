namespace CalnoLix.Models.DTOs.PlayerStatistics;

public class MafiaTournamentPromoDto
{
}
