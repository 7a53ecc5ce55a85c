namespace CalnoLix.Models.DTOs;

public class MafiaTournamentDto
{
}
