namespace CalnoLix.Models;

/// <summary>
/// How the games search filters a player's additional points. The games page reads the value
/// back by name and knows only "GreaterOrEqual", "Less" and "High", which is why those come first
/// in their groups (<c>ToString()</c> gives the first name of a value).
/// </summary>
public enum AddPointsFilterEnum
{
    /// <summary>Additional points of at least the given amount.</summary>
    GreaterOrEqual = 0,
    IsGreater = GreaterOrEqual,
    Positive = GreaterOrEqual,
    NotNull = GreaterOrEqual,
    NonZero = GreaterOrEqual,
    HavePoints = GreaterOrEqual,
    HigherZero = GreaterOrEqual,

    /// <summary>Additional points below the given amount (penalties).</summary>
    Less = 1,
    IsLess = Less,
    Negative = Less,
    LowerZero = Less,
    Low = Less,
    HaveNegative = Less,
    HasNegativePoints = Less,

    /// <summary>Games where the player got a high additional score.</summary>
    High = 2,
    IsHigh = High,
    HighPositive = High,
    HighAddPoints = High,
    HaveHighPoints = High,
}
