namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwisePollDetailsDto
{
    /// <summary>The poll's players ordered by rank.</summary>
    public List<PairwiseLeaderboardEntryDto> Leaderboard { get; set; } = new();
}
