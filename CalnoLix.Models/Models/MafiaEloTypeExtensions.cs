using CalnoLix.Utils;

namespace CalnoLix.Models;

public static class MafiaEloTypeExtensions
{
    /// <summary>
    /// The base period of a rating type (an Elo 2.0 type gives the period it is built on);
    /// <paramref name="defaultValue"/> for a number that is no known type.
    /// </summary>
    public static MafiaEloType GetBaseOrDefault(this MafiaEloType eloType, MafiaEloType defaultValue = MafiaEloType.AllTime) =>
        EloMappings.GetBaseOrDefault(eloType, defaultValue);

    /// <summary>The Elo 2.0 type of a base period, or null when the type is not a base period.</summary>
    public static MafiaEloType? GetElo2Counterpart(this MafiaEloType eloType) =>
        EloMappings.GetElo2Counterpart(eloType);
}
