namespace CalnoLix.Utils;

public enum PairwisePollMode
{
    /// <summary>Every round is an independent pair from the pool.</summary>
    Classic,

    /// <summary>The winner of a round stays on against a new opponent.</summary>
    KingOfTheHill,

    /// <summary>Single-elimination bracket seeded by rating.</summary>
    Playoff
}
