/*
 * Wraps the normalized participants of one tournament and exposes their count.
 */
namespace CalnoLix.EloFormulas;

public sealed record TournamentRatingParticipantsSnapshot<T>(IReadOnlyList<TournamentRatingParticipant<T>> ActiveParticipants)
{
    public int ActivePlayersCount => ActiveParticipants.Count;
}
