namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwiseBracketRoundDto
{
    /// <summary>Stage name shown above the round, e.g. "1/4 финала".</summary>
    public string StageLabel { get; set; } = string.Empty;

    /// <summary>Matches in bracket order: matches 2k and 2k+1 feed match k of the next round.</summary>
    public List<PairwiseBracketMatchDto> Matches { get; set; } = new();
}
