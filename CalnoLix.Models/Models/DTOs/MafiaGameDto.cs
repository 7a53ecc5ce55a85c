namespace CalnoLix.Models.DTOs;

public class MafiaGameDto
{
}
