namespace CalnoLix.Models.DTOs;

public class ShareImageDto
{
}
