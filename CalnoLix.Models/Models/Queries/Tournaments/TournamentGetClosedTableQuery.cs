namespace CalnoLix.Models.Queries.Tournaments;

public class TournamentGetClosedTableQuery : IQuery
{
}
