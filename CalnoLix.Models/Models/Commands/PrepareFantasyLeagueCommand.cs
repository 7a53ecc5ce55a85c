/*
 * Carries everything needed to set up a league before it starts: players, slots, prices and
 * images.
 */
namespace CalnoLix.Models.Commands;

/// <summary>Creates a league over a tournament's participants; answers the new league's id.</summary>
public class PrepareFantasyLeagueCommand : ICommand
{
    public int TournamentId { get; set; }

    public bool WithArtifacts { get; set; }

    public string LeagueName { get; set; } = string.Empty;

    public DateTime? LeagueStart { get; set; }

    public DateTime? LeagueEnd { get; set; }

    public List<int> PlayerIds { get; set; } = new();

    /// <summary>
    /// Four slots by default, matching the 1..4 slot range noted for adding a player.
    /// </summary>
    public byte SlotsCount { get; set; } = 4;

    /// <summary>
    /// Empty by default; nothing here ties its length to SlotsCount.
    /// </summary>
    public List<decimal> SlotMultipliers { get; set; } = new();

    public int? Price { get; set; }

    public int? PrizePool { get; set; }

    public decimal PlacePointsMultiplier { get; set; } = 1m;

    public byte[]? ImageContent { get; set; }

    public string? ImageFileName { get; set; }

    public byte[]? MobileImageContent { get; set; }

    public string? MobileImageFileName { get; set; }
}
