namespace CalnoLix.Models.DTOs.Pairwise;

/// <summary>The next pair to vote on, with the user's progress through the poll.</summary>
public class PairwisePairDto
{
    /// <summary>False when the user has no pair left to vote on.</summary>
    public bool HasPair { get; set; }

    public string QuestionText { get; set; } = string.Empty;

    public PairwisePlayerCardDto? PlayerA { get; set; }

    public PairwisePlayerCardDto? PlayerB { get; set; }

    public bool ShowStats { get; set; }

    public int RoundNumber { get; set; }

    public int TotalRounds { get; set; }

    /// <summary>Playoff stage name ("Финал"); empty outside playoff polls.</summary>
    public string? StageLabel { get; set; }

    public int BracketMatchNumber { get; set; }

    public int BracketTotalMatches { get; set; }
}
