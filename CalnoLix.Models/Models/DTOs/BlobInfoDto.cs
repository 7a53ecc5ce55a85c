namespace CalnoLix.Models.DTOs;

public class BlobInfoDto
{
}
