namespace CalnoLix.Models.QueryResults;

public class TournamentGetClosedTableQueryResult
{
}
