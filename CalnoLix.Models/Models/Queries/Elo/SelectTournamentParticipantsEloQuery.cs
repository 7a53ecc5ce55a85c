namespace CalnoLix.Models.Queries.Elo;

public class SelectTournamentParticipantsEloQuery : IQuery
{
}
