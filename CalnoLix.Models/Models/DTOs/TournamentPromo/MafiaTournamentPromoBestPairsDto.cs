namespace CalnoLix.Models.DTOs.TournamentPromo;

public class MafiaTournamentPromoBestPairsDto
{
}
