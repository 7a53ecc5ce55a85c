namespace CalnoLix.Models.DTOs.Fantasy;

public class FantasyLeagueDto
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public DateTime? DateStart { get; set; }

    public DateTime? DateEnd { get; set; }

    public bool? Locked { get; set; }

    public bool? Processing { get; set; }

    public bool? Hidden { get; set; }

    /// <summary>Team registration fee, in euros; null or 0 means free registration.</summary>
    public decimal? Price { get; set; }

    public decimal? PrizePool { get; set; }

    public decimal PlacePointsMultiplier { get; set; } = 1m;

    public byte SlotsCount { get; set; } = 4;

    /// <summary>Multiplier of each slot, slot 1 first, as stored for the league.</summary>
    public List<decimal>? SlotMultipliers { get; set; }

    public int PlayersCount { get; set; }

    /// <summary>The tournament the league is built on; null for a league over several tournaments.</summary>
    public MafiaTournamentDto? Tournament { get; set; }

    public string? ImageUrl { get; set; }

    public string? MobileImageUrl { get; set; }

    /// <summary>
    /// One multiplier per slot of the league (SlotsCount of them, at most the default four): the
    /// stored value where there is a positive one, else the default for that slot.
    /// </summary>
    public decimal[] GetSlotMultipliers()
    {
        var defaults = FantasyLeagueSettings.DefaultSlotMultipliers;
        var count = SlotsCount is > 0 && SlotsCount <= defaults.Length ? SlotsCount : defaults.Length;
        var result = new decimal[count];

        for (var i = 0; i < count; i++)
        {
            result[i] = SlotMultipliers is { } stored && i < stored.Count && stored[i] > 0
                ? stored[i]
                : defaults[i];
        }

        return result;
    }
}
