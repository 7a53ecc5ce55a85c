/*
 * Locked, Processing and Hidden are plain bools, so every edit sends all three explicitly; Price
 * and PrizePool may be null.
 */
namespace CalnoLix.Models.Commands;

/// <summary>Edits a league's settings; null image content leaves the current image unchanged.</summary>
public class EditFantasyLeagueMetadataCommand : ICommand
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public bool Locked { get; set; }

    public bool Processing { get; set; }

    public bool Hidden { get; set; }

    public int? Price { get; set; }

    public int? PrizePool { get; set; }

    /// <summary>
    /// Starts at 1, which leaves place points unscaled when a caller does not set it.
    /// </summary>
    public decimal PlacePointsMultiplier { get; set; } = 1m;

    public List<decimal> SlotMultipliers { get; set; } = new();

    public byte[]? ImageContent { get; set; }

    public string? ImageFileName { get; set; }

    public byte[]? MobileImageContent { get; set; }

    public string? MobileImageFileName { get; set; }
}
