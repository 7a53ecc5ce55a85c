namespace CalnoLix.Models.QueryResults;

public class GetTournamentSummaryQueryResult
{
}
