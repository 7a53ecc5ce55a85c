namespace CalnoLix.Models.Queries.Tournaments;

public class GetTournamentPreviewAnalyticsQuery : IQuery
{
}
