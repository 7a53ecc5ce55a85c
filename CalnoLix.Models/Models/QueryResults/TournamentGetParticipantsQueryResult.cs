namespace CalnoLix.Models.QueryResults;

public class TournamentGetParticipantsQueryResult
{
}
