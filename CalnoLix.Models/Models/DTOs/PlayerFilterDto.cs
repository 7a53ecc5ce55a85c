namespace CalnoLix.Models.DTOs;

public class PlayerFilterDto
{
}
