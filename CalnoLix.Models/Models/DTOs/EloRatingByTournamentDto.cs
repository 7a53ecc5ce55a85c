namespace CalnoLix.Models.DTOs;

public class EloRatingByTournamentDto
{
}
