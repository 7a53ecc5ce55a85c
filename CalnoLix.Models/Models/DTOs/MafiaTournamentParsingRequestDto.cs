namespace CalnoLix.Models.DTOs;

/// <summary>
/// A request to load a tournament's games: its rating page and its playlist or video.
/// </summary>
public class MafiaTournamentParsingRequestDto
{
    public int Id { get; set; }

    /// <summary>
    /// Link to the tournament's rating page, or a known tournament's id.
    /// </summary>
    public string? TournamentUrl { get; set; }

    /// <summary>
    /// Link to the playlist or video, or a known playlist's id.
    /// </summary>
    public string? PlaylistOrVideoUrl { get; set; }

    public string? Status { get; set; }

    /// <summary>
    /// E-mail of the user who sent the request.
    /// </summary>
    public string? Author { get; set; }

    public int? ParsingMethod { get; set; }
}
