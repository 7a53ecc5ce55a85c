using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwisePlayerCardDto
{
    public int PlayerId { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? AvatarUrl { get; set; }

    /// <summary>Premium avatar border number; null or 0 means no border.</summary>
    public int? PremiumAvatarBorderVariant { get; set; }

    public int? GlobalRank { get; set; }

    public double? CurrentElo { get; set; }

    public Regions? Region { get; set; }

    /// <summary>First places at tournaments of 30+ players.</summary>
    public int FirstPlacesCount { get; set; }

    /// <summary>MVP awards at tournaments of 30+ players.</summary>
    public int MvpCount { get; set; }
}
