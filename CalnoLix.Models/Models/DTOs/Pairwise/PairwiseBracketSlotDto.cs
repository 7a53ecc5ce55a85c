/*
 * Holds one side of a bracket match: the player's name, avatar, seed and whether that side won.
 */
namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwiseBracketSlotDto
{
    /// <summary>Null for a bye.</summary>
    public int? PlayerId { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? AvatarUrl { get; set; }

    public int? Seed { get; set; }

    public bool IsWinner { get; set; }
}
