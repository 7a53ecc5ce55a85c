namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// The seating of a tournament's coming games, built by the server in the background; IsPending
/// is false once it is complete.
/// </summary>
public class MafiaTournamentFutureGamesDto
{
    public bool? IsPending { get; set; }
    public List<MafiaTournamentPromoGameDto> Games { get; set; } = new();
}
