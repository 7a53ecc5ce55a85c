namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwiseLeaderboardEntryDto
{
    public int Rank { get; set; }

    public PairwisePlayerCardDto Player { get; set; } = new();

    public int ComparisonsCount { get; set; }

    public int WinsCount { get; set; }

    public double? DisplayRating { get; set; }

    /// <summary>The player has at least the poll's MinComparisonsForReliable comparisons.</summary>
    public bool IsReliable { get; set; }
}
