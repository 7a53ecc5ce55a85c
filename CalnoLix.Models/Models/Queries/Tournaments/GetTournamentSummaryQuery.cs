namespace CalnoLix.Models.Queries.Tournaments;

public class GetTournamentSummaryQuery : IQuery
{
}
