namespace CalnoLix.Models.QueryResults;

public class TournamentGetFutureGamesQueryResult
{
}
