namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueTeamsCountQuery : IQuery
{
}
