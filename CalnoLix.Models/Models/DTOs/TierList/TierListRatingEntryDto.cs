using CalnoLix.Models.DTOs.Pairwise;

namespace CalnoLix.Models.DTOs.TierList;

/// <summary>Community rating of one player on a tier list.</summary>
public class TierListRatingEntryDto
{
    public PairwisePlayerCardDto Player { get; set; } = new();

    /// <summary>Tier the raters agree on; null while nobody has placed the player.</summary>
    public int? ConsensusTierOrder { get; set; }

    public int RatersCount { get; set; }

    /// <summary>How many raters put the player in each tier.</summary>
    public List<TierListTierVotesDto> Distribution { get; set; } = new();
}
