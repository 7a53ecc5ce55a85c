namespace CalnoLix.Models.DTOs;

public class CurrentAndMaxEloDto
{
}
