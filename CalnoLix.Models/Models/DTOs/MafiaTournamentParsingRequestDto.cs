namespace CalnoLix.Models.DTOs;

public class MafiaTournamentParsingRequestDto
{
}
