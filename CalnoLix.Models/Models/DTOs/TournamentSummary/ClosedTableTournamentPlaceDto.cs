namespace CalnoLix.Models.DTOs.TournamentSummary;

public class ClosedTableTournamentPlaceDto
{
}
