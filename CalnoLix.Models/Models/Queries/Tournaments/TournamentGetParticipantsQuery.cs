namespace CalnoLix.Models.Queries.Tournaments;

public class TournamentGetParticipantsQuery : IQuery
{
}
