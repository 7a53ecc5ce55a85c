namespace CalnoLix.Models.DTOs;

/// <summary>
/// A player's latest rating row and the row with the highest rating reached.
/// </summary>
public class CurrentAndMaxEloDto
{
    public EloRatingByTournamentDto? CurrentElo { get; set; }

    public EloRatingByTournamentDto? MaxElo { get; set; }
}
