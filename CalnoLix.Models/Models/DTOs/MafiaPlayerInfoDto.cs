namespace CalnoLix.Models.DTOs;

public class MafiaPlayerInfoDto
{
}
