namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueLogRecordsQuery : IQuery
{
}
