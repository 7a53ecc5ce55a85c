namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>
/// Slot layout of a fantasy team: slot 1 is the Legendary (boss) slot, slot 4 the Common
/// (captain) one. Cheaper slots earn more, so their table points are multiplied more.
/// </summary>
public static class FantasyLeagueSettings
{
    private const int MaxSlots = 4;

    /// <summary>Table-points multiplier of slots 1..4; a new copy on every read.</summary>
    public static decimal[] DefaultSlotMultipliers => [1.0m, 1.2m, 1.6m, 2.0m];

    /// <summary>
    /// Multiplier of the rank's slot taken from <paramref name="coefficients"/> (index = slot - 1);
    /// falls back to the default for that slot, and to 1 for an unknown rank, so the result is
    /// always positive and safe to divide by.
    /// </summary>
    public static decimal GetRankCoef(FantasyCardRank rank, decimal[]? coefficients)
    {
        var index = (int)rank - 1;
        if (coefficients is not null && index >= 0 && index < coefficients.Length && coefficients[index] > 0)
        {
            return coefficients[index];
        }

        var defaults = DefaultSlotMultipliers;
        return index >= 0 && index < defaults.Length ? defaults[index] : 1m;
    }

    /// <summary>Rank shown for a slot number; numbers outside 1..4 are clamped to the nearest slot.</summary>
    public static FantasyCardRank ResolveRankBySlot(byte slot)
        => (FantasyCardRank)Math.Clamp((int)slot, 1, MaxSlots);

    /// <summary>Russian name of the rank's position, as used in messages ("занял позицию Босс").</summary>
    public static string ResolveSlotName(FantasyCardRank rank) => rank switch
    {
        FantasyCardRank.Legendary => "Босс",
        FantasyCardRank.Epic => "Консильери",
        FantasyCardRank.Rare => "Подручный",
        FantasyCardRank.Common => "Капитан",
        _ => "Позиция"
    };

    /// <summary>The symbol that frames the rank's title on the cards (⚜БОСС⚜, ◆КОНСИЛЬЕРИ◆...).</summary>
    public static string ResolveSlotSymbol(FantasyCardRank rank) => rank switch
    {
        FantasyCardRank.Legendary => "⚜",
        FantasyCardRank.Epic => "◆",
        FantasyCardRank.Rare => "★",
        FantasyCardRank.Common => "•",
        _ => string.Empty
    };
}
