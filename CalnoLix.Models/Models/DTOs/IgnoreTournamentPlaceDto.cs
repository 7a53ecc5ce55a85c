namespace CalnoLix.Models.DTOs;

public class IgnoreTournamentPlaceDto
{
}
