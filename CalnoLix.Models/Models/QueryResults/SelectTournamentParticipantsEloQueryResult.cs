namespace CalnoLix.Models.QueryResults;

public class SelectTournamentParticipantsEloQueryResult
{
}
