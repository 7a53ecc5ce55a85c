namespace CalnoLix.Models.DTOs.Pairwise;

public class PoolPreviewPlayerDto
{
    public int PlayerId { get; set; }

    /// <summary>Seed of the player in the pool, 1 for the strongest.</summary>
    public int Rank { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? AvatarUrl { get; set; }

    public int? PremiumAvatarBorderVariant { get; set; }
}
