using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// Elo rows of the given players (at one tournament when <see cref="TournamentId"/> is set),
/// paged by <see cref="Skip"/> and <see cref="Count"/>.
/// </summary>
public class SelectElosFilterDto
{
    public int? TournamentId { get; set; }

    public int[] PlayerIds { get; set; } = [];

    public MafiaEloType EloType { get; set; }

    /// <summary>
    /// Region of a regional rating; null for the global one.
    /// </summary>
    public Regions? Region { get; set; }

    public int Skip { get; set; }

    public int Count { get; set; }
}
