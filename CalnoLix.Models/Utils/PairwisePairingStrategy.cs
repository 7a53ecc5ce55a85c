namespace CalnoLix.Utils;

public enum PairwisePairingStrategy
{
    /// <summary>Pairs players whose current ratings are close.</summary>
    Adaptive,

    /// <summary>Prefers players with the fewest comparisons so far.</summary>
    UniformCoverage,

    Random
}
