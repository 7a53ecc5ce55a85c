namespace CalnoLix.Models.DTOs.TournamentPromo;

public class TournamentPromoFilesDto
{
}
