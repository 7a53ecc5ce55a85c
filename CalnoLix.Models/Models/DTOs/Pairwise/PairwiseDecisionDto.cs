namespace CalnoLix.Models.DTOs.Pairwise;

/// <summary>
/// One vote of the current user: in round RoundNumber the winner was picked over the loser.
/// </summary>
public class PairwiseDecisionDto
{
    public int RoundNumber { get; set; }

    public int WinnerPlayerId { get; set; }

    public string WinnerName { get; set; } = string.Empty;

    public string? WinnerAvatarUrl { get; set; }

    public int LoserPlayerId { get; set; }

    public string LoserName { get; set; } = string.Empty;

    public string? LoserAvatarUrl { get; set; }
}
