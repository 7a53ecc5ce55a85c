namespace CalnoLix.Models.DTOs.TournamentSummary;

public class ParticipantEloDto
{
}
