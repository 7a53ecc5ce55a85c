namespace CalnoLix.EloFormulas;

/// <summary>
/// Elo 2.0. A tournament is split into pair comparisons: for each pair the higher-placed player
/// gains W × μ(lower) / μ(higher) and the lower-placed one loses the same amount, so beating a
/// stronger player pays more and losing to a weaker one costs more. The weight W grows with the
/// place distance d: τ(N) at d = 1, rising smoothly to 1 at d = min(N − 1, 100) and staying 1
/// beyond.
/// </summary>
public class Elo2TauFormula : ITournamentRatingFormula
{
    /// <summary>Distances from this one on carry the full weight.</summary>
    private const int FullWeightDistance = 100;

    public static int CalculatePairDistance(int playerPlace, int opponentPlace) =>
        Math.Abs(playerPlace - opponentPlace);

    /// <summary>The weight of a pair whose places are <paramref name="distance"/> apart; 0 for a tie.</summary>
    public static double CalculatePairWeight(int distance, int totalPlayers)
    {
        if (distance <= 0)
            return 0d;

        var fullWeightDistance = Math.Min(Math.Max(1, totalPlayers - 1), FullWeightDistance);
        if (fullWeightDistance == 1 || distance >= fullWeightDistance)
            return 1d;

        var minimumWeight = TournamentSizeCoefficient.Calculate(totalPlayers);
        var t = (distance - 1d) / (fullWeightDistance - 1d);
        var smoothStep = t * t * (3d - 2d * t);
        return minimumWeight + (1d - minimumWeight) * smoothStep;
    }

    /// <summary>
    /// The player's gain against one opponent: +W × μ(opponent) / μ(player) when the player placed
    /// higher, −W × μ(player) / μ(opponent) when lower, 0 for equal places, an unknown place
    /// (0 or less) or a rating that is not positive.
    /// </summary>
    public static double CalculatePairGain(double playerElo, double opponentElo, int playerPlace, int opponentPlace, int totalPlayers)
    {
        if (playerPlace <= 0 || opponentPlace <= 0 || playerPlace == opponentPlace || playerElo <= 0 || opponentElo <= 0)
            return 0d;

        var weight = CalculatePairWeight(CalculatePairDistance(playerPlace, opponentPlace), totalPlayers);
        return playerPlace < opponentPlace
            ? weight * opponentElo / playerElo
            : -weight * playerElo / opponentElo;
    }

    double ITournamentRatingFormula.CalculatePairGain(double playerElo, double opponentElo, int playerPlace, int opponentPlace, int totalPlayers) =>
        CalculatePairGain(playerElo, opponentElo, playerPlace, opponentPlace, totalPlayers);
}
