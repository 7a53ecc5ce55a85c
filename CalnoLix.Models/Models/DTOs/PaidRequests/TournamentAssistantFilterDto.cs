namespace CalnoLix.Models.DTOs.PaidRequests;

public class TournamentAssistantFilterDto
{
}
