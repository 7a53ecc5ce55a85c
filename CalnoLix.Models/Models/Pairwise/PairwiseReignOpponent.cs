namespace CalnoLix.Models.Pairwise;

public class PairwiseReignOpponent
{
    public int PlayerId { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? AvatarUrl { get; set; }

    public int RoundNumber { get; set; }

    /// <summary>The player had held the throne before this loss.</summary>
    public bool WasKing { get; set; }
}
