namespace CalnoLix.Models.QueryResults;

public class GetTournamentPreviewAnalyticsQueryResult
{
}
