namespace CalnoLix.Models.DTOs.TournamentSummary;

/// <summary>A player with a figure from one tournament (a place, a count, an Elo gain...).</summary>
public class PlayerTournamentResultsDto
{
    public MafiaPlayerInfoDto Player { get; set; } = new();

    /// <summary>The figure itself; in the standings, the place (shared places can be fractional, below 1 means unplaced).</summary>
    public double Value { get; set; }

    /// <summary>Second figure; in the standings, the player's total points.</summary>
    public double Value2 { get; set; }
}
