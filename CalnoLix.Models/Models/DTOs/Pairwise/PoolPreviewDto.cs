namespace CalnoLix.Models.DTOs.Pairwise;

public class PoolPreviewDto
{
    public List<PoolPreviewPlayerDto> Players { get; set; } = new();

    /// <summary>The most players a pool may hold.</summary>
    public int Cap { get; set; }

    /// <summary>The source had more players than Cap, so only the Cap strongest are listed.</summary>
    public bool Truncated { get; set; }
}
