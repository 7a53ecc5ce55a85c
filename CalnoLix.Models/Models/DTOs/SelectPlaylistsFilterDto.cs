namespace CalnoLix.Models.DTOs;

/// <summary>
/// A page of playlists: skips <see cref="Offset"/> rows and takes <see cref="Count"/>.
/// </summary>
public class SelectPlaylistsFilterDto
{
    public int Offset { get; set; }

    public int Count { get; set; }

    /// <summary>
    /// Part of the playlist name; null or empty matches all.
    /// </summary>
    public string? PlaylistNameFilter { get; set; }

    /// <summary>
    /// true: only playlists not yet approved.
    /// </summary>
    public bool? NonApprovedOnlyFilter { get; set; }
}
