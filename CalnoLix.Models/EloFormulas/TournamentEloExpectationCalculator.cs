namespace CalnoLix.EloFormulas;

/// <summary>
/// Forecasts a player's rating change for every place they could take in a tournament, before
/// the other places are known. The formula is assumed to depend on the places only through
/// their distance and which of the two is higher, as place-based pair formulas do.
/// </summary>
public class TournamentEloExpectationCalculator
{
    public TournamentEloCalculatorResult Calculate(
        IReadOnlyCollection<TournamentEloCalculatorParticipant> participants,
        int mainPlayerId,
        ITournamentRatingFormula formula)
    {
        var mainPlayer = participants.FirstOrDefault(v => v.PlayerId == mainPlayerId)
                         ?? throw new ArgumentException($"Player {mainPlayerId} is not among the participants.", nameof(mainPlayerId));
        var opponentElos = participants
            .Where(v => v.PlayerId != mainPlayerId)
            .Select(v => v.Elo)
            .ToArray();
        var playersCount = opponentElos.Length + 1;

        // wins[j][d]: the gain from finishing d places above opponent j; losses[j][d]: from
        // finishing d places below. Index 0 is unused.
        var wins = new double[opponentElos.Length][];
        var losses = new double[opponentElos.Length][];
        for (var j = 0; j < opponentElos.Length; j++)
        {
            wins[j] = new double[playersCount];
            losses[j] = new double[playersCount];
            for (var d = 1; d < playersCount; d++)
            {
                wins[j][d] = formula.CalculatePairGain(mainPlayer.Elo, opponentElos[j], 1, 1 + d, playersCount);
                losses[j][d] = formula.CalculatePairGain(mainPlayer.Elo, opponentElos[j], 1 + d, 1, playersCount);
            }
        }

        var strongestFirst = Enumerable.Range(0, opponentElos.Length).OrderByDescending(j => opponentElos[j]).ToArray();
        var weakestFirst = strongestFirst.Reverse().ToArray();

        var expectations = new List<TournamentEloPlaceExpectation>(playersCount);
        for (var place = 1; place <= playersCount; place++)
        {
            expectations.Add(new TournamentEloPlaceExpectation(
                place,
                AverageGain(wins, losses, place, playersCount),
                ExtremeGain(wins, losses, weakestFirst, place, playersCount, best: false),
                ExtremeGain(wins, losses, strongestFirst, place, playersCount, best: true)));
        }

        var idealPlace = 1 + opponentElos.Count(elo => elo > mainPlayer.Elo);

        return new TournamentEloCalculatorResult
        {
            ParticipantsCount = playersCount,
            IdealPlace = idealPlace,
            IdealPlaceGain = IdealGain(wins, losses, strongestFirst, idealPlace),
            BreakEvenPlace = expectations.LastOrDefault(v => v.AverageGain >= 0)?.Place,
            PlaceExpectations = expectations
        };
    }

    /// <summary>
    /// The mean over all arrangements: each opponent is equally likely to take any of the other
    /// places.
    /// </summary>
    private static double AverageGain(double[][] wins, double[][] losses, int place, int playersCount)
    {
        if (playersCount == 1)
            return 0d;

        var total = 0d;
        for (var j = 0; j < wins.Length; j++)
        {
            for (var d = 1; d <= playersCount - place; d++)
                total += wins[j][d];
            for (var d = 1; d < place; d++)
                total += losses[j][d];
        }

        return total / (playersCount - 1);
    }

    /// <summary>
    /// The best (or worst) arrangement of the other players. Above and below the player, the
    /// places farthest away weigh most, so they go to the strongest opponents for the best case
    /// and to the weakest for the worst. Taking the opponents in that order, a dynamic programme
    /// then only has to choose which of them finish above the player.
    /// </summary>
    private static double ExtremeGain(double[][] wins, double[][] losses, int[] order, int place, int playersCount, bool best)
    {
        var slotsAbove = place - 1;
        var slotsBelow = playersCount - place;
        var unreachable = best ? double.NegativeInfinity : double.PositiveInfinity;

        // total[a]: the best sum so far with a of the processed opponents placed above the player.
        var total = new double[slotsAbove + 1];
        Array.Fill(total, unreachable);
        total[0] = 0d;

        for (var i = 0; i < order.Length; i++)
        {
            var j = order[i];
            var next = new double[slotsAbove + 1];
            Array.Fill(next, unreachable);

            for (var above = 0; above <= Math.Min(i, slotsAbove); above++)
            {
                if (double.IsInfinity(total[above]))
                    continue;

                var below = i - above;
                if (above < slotsAbove)
                    next[above + 1] = Pick(next[above + 1], total[above] + losses[j][slotsAbove - above], best);
                if (below < slotsBelow)
                    next[above] = Pick(next[above], total[above] + wins[j][slotsBelow - below], best);
            }

            total = next;
        }

        return total[slotsAbove];
    }

    /// <summary>Everyone finishes in rating order, the main player at the ideal place.</summary>
    private static double IdealGain(double[][] wins, double[][] losses, int[] strongestFirst, int idealPlace)
    {
        var gain = 0d;
        for (var rank = 0; rank < strongestFirst.Length; rank++)
        {
            var j = strongestFirst[rank];
            var opponentPlace = rank + 1 < idealPlace ? rank + 1 : rank + 2;
            gain += opponentPlace < idealPlace
                ? losses[j][idealPlace - opponentPlace]
                : wins[j][opponentPlace - idealPlace];
        }

        return gain;
    }

    private static double Pick(double current, double candidate, bool best) =>
        best ? Math.Max(current, candidate) : Math.Min(current, candidate);
}
