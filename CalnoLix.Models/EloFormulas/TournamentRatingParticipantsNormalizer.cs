namespace CalnoLix.EloFormulas;

/// <summary>
/// Turns a raw tournament table into the field the rating is computed on: rows without a place
/// (0 or less) are dropped, a player listed twice keeps only their best place, and the places are
/// renumbered so that gaps left by missing rows close up. Shared places stay shared
/// (1, 2, 2, 4).
/// </summary>
public static class TournamentRatingParticipantsNormalizer
{
    public static TournamentRatingParticipantsSnapshot<T> Normalize<T>(
        IEnumerable<T> participants,
        Func<T, int> playerIdSelector,
        Func<T, int> placeSelector)
    {
        var active = participants
            .Where(v => placeSelector(v) > 0)
            .GroupBy(playerIdSelector)
            .Select(g => g.MinBy(placeSelector)!)
            .OrderBy(placeSelector)
            .ToList();

        var result = new List<TournamentRatingParticipant<T>>(active.Count);
        for (var i = 0; i < active.Count; i++)
        {
            var originalPlace = placeSelector(active[i]);
            var effectivePlace = i > 0 && placeSelector(active[i - 1]) == originalPlace
                ? result[i - 1].EffectivePlace ?? result[i - 1].OriginalPlace
                : i + 1;

            result.Add(new TournamentRatingParticipant<T>(
                active[i],
                originalPlace,
                effectivePlace == originalPlace ? null : effectivePlace));
        }

        return new TournamentRatingParticipantsSnapshot<T>(result);
    }
}
