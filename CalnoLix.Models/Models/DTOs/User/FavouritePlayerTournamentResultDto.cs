namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// One tournament behind a favourite player's rating change.
/// </summary>
public class FavouritePlayerTournamentResultDto
{
    public string TournamentName { get; set; } = string.Empty;

    public int? TournamentPlace { get; set; }

    public int? ParticipantsCount { get; set; }

    public decimal? EloChange { get; set; }
}
