namespace CalnoLix.Models.DTOs.GameRating;

/// <summary>
/// Asks for a game's aggregated rating together with the given user's own review.
/// </summary>
public class GetGameReviewFilter
{
    public int GameId { get; set; }

    public string? CurrentUserEmail { get; set; }
}
