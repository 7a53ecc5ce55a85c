namespace CalnoLix.EloFormulas;

/// <summary>A tournament rating formula that rates a player pair by their final places.</summary>
public interface ITournamentRatingFormula
{
    /// <summary>
    /// What the player gains (or, when negative, loses) from the comparison with one opponent.
    /// Places start at 1; equal places give 0.
    /// </summary>
    double CalculatePairGain(double playerElo, double opponentElo, int playerPlace, int opponentPlace, int totalPlayers);
}
