using CalnoLix.Models.DTOs.Pairwise;

namespace CalnoLix.Models.Pairwise;

/// <summary>
/// Turns a user's king-of-the-hill votes into reigns: the winner of a round stays on as king until
/// someone beats him.
/// </summary>
public static class PairwiseReignBuilder
{
    /// <summary>Reigns in chronological order; the last one is the current king.</summary>
    public static List<PairwiseReign> Build(IEnumerable<PairwiseDecisionDto>? decisions)
    {
        var reigns = new List<PairwiseReign>();
        if (decisions is null)
        {
            return reigns;
        }

        var formerKings = new HashSet<int>();
        PairwiseReign? current = null;

        foreach (var decision in decisions.OrderBy(d => d.RoundNumber))
        {
            if (current is not null && current.KingPlayerId == decision.WinnerPlayerId)
            {
                // The king held the throne.
                current.Beaten.Add(Loser(decision, formerKings));
                current.Defends++;
                current.EndRound = decision.RoundNumber;
                continue;
            }

            // First round, or the king lost (or sat this round out): the winner takes the throne.
            if (current is not null)
            {
                formerKings.Add(current.KingPlayerId);
            }

            current = new PairwiseReign
            {
                KingPlayerId = decision.WinnerPlayerId,
                KingName = decision.WinnerName,
                KingAvatarUrl = decision.WinnerAvatarUrl,
                StartRound = decision.RoundNumber,
                EndRound = decision.RoundNumber,
                Beaten = { Loser(decision, formerKings) }
            };
            reigns.Add(current);
        }

        return reigns;
    }

    private static PairwiseReignOpponent Loser(PairwiseDecisionDto decision, HashSet<int> formerKings) => new()
    {
        PlayerId = decision.LoserPlayerId,
        Name = decision.LoserName,
        AvatarUrl = decision.LoserAvatarUrl,
        RoundNumber = decision.RoundNumber,
        WasKing = formerKings.Contains(decision.LoserPlayerId)
    };
}
