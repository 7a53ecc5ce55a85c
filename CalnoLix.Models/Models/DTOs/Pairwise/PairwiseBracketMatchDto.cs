namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwiseBracketMatchDto
{
    public PairwiseBracketSlotDto Top { get; set; } = new();

    public PairwiseBracketSlotDto Bottom { get; set; } = new();

    /// <summary>One side is a bye, so the other player advances without a vote.</summary>
    public bool IsWalkover { get; set; }
}
