namespace CalnoLix.Models.DTOs.GameRating;

/// <summary>
/// One viewer's review of a game: a score and optional tags and comment.
/// </summary>
public class MafiaGameReviewDto
{
    public int GameId { get; set; }

    public int Rating { get; set; }

    /// <summary>
    /// E-mail of the reviewer.
    /// </summary>
    public string? ReviewAuthor { get; set; }

    public bool StrongGameRed { get; set; }

    public bool StrongGameBlack { get; set; }

    /// <summary>
    /// Tag for a game with a memorable black-team scheme ("замут").
    /// </summary>
    public bool BlackZamut { get; set; }

    public bool Funny { get; set; }

    public bool Absurd { get; set; }

    public bool Legendary { get; set; }

    public string? Comment { get; set; }
}
