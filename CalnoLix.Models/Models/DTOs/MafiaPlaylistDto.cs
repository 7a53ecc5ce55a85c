namespace CalnoLix.Models.DTOs;

public class MafiaPlaylistDto
{
}
