/*
 * Converts between base Elo rating periods and their Elo 2.0 forms by shifting the enum value by a
 * fixed offset.
 */
using CalnoLix.Models;

namespace CalnoLix.Utils;

/// <summary>
/// Relations between the base rating periods and their Elo 2.0 counterparts (base + 10).
/// </summary>
public static class EloMappings
{
    /// <summary>
    /// Used in both directions; it must equal the gap between each base period and its V2 period in
    /// MafiaEloType.
    /// </summary>
    private const int Elo2Offset = 10;

    /// <summary>The periods the rating filters offer, in display order.</summary>
    public static IReadOnlyList<MafiaEloType> DefaultPeriods { get; } =
    [
        MafiaEloType.AllTime,
        MafiaEloType.PostChange,
        MafiaEloType.OneYear,
        MafiaEloType.Year2026,
        MafiaEloType.Year2025,
        MafiaEloType.Year2024,
        MafiaEloType.Year2023
    ];

    private static bool IsBaseType(MafiaEloType eloType) =>
        eloType is >= MafiaEloType.AllTime and <= MafiaEloType.Year2026;

    public static bool IsElo2Type(MafiaEloType eloType) =>
        eloType is >= MafiaEloType.AllTimeV2 and <= MafiaEloType.Year2026V2;

    public static MafiaEloType GetBaseOrDefault(MafiaEloType eloType, MafiaEloType defaultValue = MafiaEloType.AllTime)
    {
        if (IsBaseType(eloType))
            return eloType;

        // An Elo 2.0 period drops the offset to reach its base; any value outside both ranges
        // gives the default, which is AllTime unless another is passed.
        return IsElo2Type(eloType) ? eloType - Elo2Offset : defaultValue;
    }

    public static MafiaEloType? GetElo2Counterpart(MafiaEloType eloType) =>
        IsBaseType(eloType) ? eloType + Elo2Offset : null;
}
