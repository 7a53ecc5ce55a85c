namespace CalnoLix.EloFormulas;

/// <summary>
/// τ(N) of Elo 2.0: the weight of a pair of neighbouring places in a tournament of N players.
/// It falls as the field grows (1/√N), so a large tournament spreads its rating over many
/// light comparisons.
/// </summary>
public static class TournamentSizeCoefficient
{
    public static double Calculate(int playersCount) =>
        playersCount <= 1 ? 1d : 1d / Math.Sqrt(playersCount);
}
