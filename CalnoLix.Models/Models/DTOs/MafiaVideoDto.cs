namespace CalnoLix.Models.DTOs;

/// <summary>
/// One video of a playlist; a video may hold several games of a table or day.
/// </summary>
public class MafiaVideoDto
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Url { get; set; } = string.Empty;

    /// <summary>
    /// Tournament day the video belongs to; 0 when not set.
    /// </summary>
    public int DayNumber { get; set; }

    public int TableNumber { get; set; }

    public int PlaylistId { get; set; }

    public int? TournamentTableId { get; set; }
}
