namespace CalnoLix.EloFormulas;

/// <summary>
/// A participant kept by <see cref="TournamentRatingParticipantsNormalizer"/>, with the place
/// from the tournament table and, when it differs, the place among the kept participants.
/// </summary>
public sealed record TournamentRatingParticipant<T>(T Participant, int OriginalPlace, int? EffectivePlace);
