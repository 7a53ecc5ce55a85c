namespace CalnoLix.Models.DTOs.Pairwise;

/// <summary>
/// Single-elimination bracket of a playoff poll; rounds run from the first round to the final.
/// </summary>
public class PairwiseBracketDto
{
    public List<PairwiseBracketRoundDto> Rounds { get; set; } = new();

    public int? ChampionPlayerId { get; set; }
}
