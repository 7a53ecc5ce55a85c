namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>
/// Rank of a team slot; the value is the slot number (1..4), so <c>(byte)rank</c> is the slot the
/// server stores. The code was written against several naming schemes of the same four slots
/// (Boss/Consigliere/Underboss/Captain, Bronze..Diamond, Rookie..Captain, upper-case names); they
/// are aliases of the canonical Legendary/Epic/Rare/Common values, so every component maps a slot
/// to the same rank whichever scheme it switches on.
/// Members are declared in value order with the canonical name first in each group: the runtime
/// then keeps declaration order and <c>ToString()</c> returns the canonical name, which the
/// components lower-case into CSS classes ("legendary", "common"...).
/// </summary>
public enum FantasyCardRank
{
    Legendary = 1,
    LEGENDARY = 1,
    Boss = 1,
    Bronze = 1,
    Rookie = 1,
    Strong = 1,

    Epic = 2,
    EPIC = 2,
    Consigliere = 2,
    Silver = 2,
    Starter = 2,

    Rare = 3,
    RARE = 3,
    Underboss = 3,
    Gold = 3,
    Main = 3,

    Common = 4,
    UNCOMMON = 4,
    Captain = 4,
    Diamond = 4,
}
