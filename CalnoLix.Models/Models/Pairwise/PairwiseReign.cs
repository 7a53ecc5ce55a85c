namespace CalnoLix.Models.Pairwise;

/// <summary>One king's time on the throne in a king-of-the-hill poll.</summary>
public class PairwiseReign
{
    public int KingPlayerId { get; set; }

    public string KingName { get; set; } = string.Empty;

    public string? KingAvatarUrl { get; set; }

    /// <summary>Round in which the king took the throne.</summary>
    public int StartRound { get; set; }

    /// <summary>Last round the king won.</summary>
    public int EndRound { get; set; }

    /// <summary>Wins after taking the throne.</summary>
    public int Defends { get; set; }

    /// <summary>Players the king beat, in round order; the first one is the win that took the throne.</summary>
    public List<PairwiseReignOpponent> Beaten { get; set; } = new();
}
