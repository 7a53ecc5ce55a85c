namespace CalnoLix.Models.DTOs.GameRating;

/// <summary>
/// Viewers' average score of a game, and the signed-in user's own review (null fields when the
/// user has not reviewed it).
/// </summary>
public class MafiaGameAggregatedRatingDto
{
    public int GameId { get; set; }

    public double Rating { get; set; }

    public int VotesCount { get; set; }

    public int? CurrentUserRating { get; set; }

    public bool? CurrentUserStrongGameRed { get; set; }

    public bool? CurrentUserStrongGameBlack { get; set; }

    public bool? CurrentUserBlackZamut { get; set; }

    public bool? CurrentUserFunny { get; set; }

    public bool? CurrentUserAbsurd { get; set; }

    public bool? CurrentUserLegendary { get; set; }

    public string? CurrentUserComment { get; set; }
}
