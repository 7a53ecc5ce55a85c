namespace CalnoLix.Models.DTOs;

/// <summary>
/// A stored file (e.g. a statistics report) and its public address.
/// </summary>
public class BlobInfoDto
{
    public string Name { get; set; } = string.Empty;

    public string Url { get; set; } = string.Empty;
}
