namespace CalnoLix.Models.DTOs;

public class MafiaVideoDto
{
}
