namespace CalnoLix.Models.DTOs;

/// <summary>
/// A YouTube playlist of tournament game videos.
/// </summary>
public class MafiaPlaylistDto
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Url { get; set; } = string.Empty;

    public DateTime CreateDate { get; set; }

    public int? TournamentId { get; set; }

    /// <summary>
    /// Games already matched to videos of the playlist.
    /// </summary>
    public int? GamesParsed { get; set; }

    /// <summary>
    /// Games the tournament has, i.e. how many should be found.
    /// </summary>
    public int? GamesExpected { get; set; }

    public bool? Approved { get; set; }
}
