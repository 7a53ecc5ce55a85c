namespace CalnoLix.Models.DTOs;

/// <summary>
/// A player's place at a tournament that the ratings leave out, with the reason and proof.
/// </summary>
public class IgnoreTournamentPlaceDto
{
    public int Id { get; set; }

    public MafiaTournamentDto Tournament { get; set; } = new();

    public MafiaPlayerInfoDto PlayerInfo { get; set; } = new();

    /// <summary>
    /// E-mail of the admin who made the entry.
    /// </summary>
    public string Author { get; set; } = string.Empty;

    public string Reason { get; set; } = string.Empty;

    public DateTime DateCreated { get; set; }

    /// <summary>
    /// Uploaded supporting document, if any.
    /// </summary>
    public string? FileUrl { get; set; }
}
