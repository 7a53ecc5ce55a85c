namespace CalnoLix.Models.DTOs;

/// <summary>
/// Reply to a share-image request; the client only waits for it.
/// </summary>
public class ShareImageDto
{
}
