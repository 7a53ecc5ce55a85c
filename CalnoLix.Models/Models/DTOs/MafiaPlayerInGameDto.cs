namespace CalnoLix.Models.DTOs;

public class MafiaPlayerInGameDto
{
}
