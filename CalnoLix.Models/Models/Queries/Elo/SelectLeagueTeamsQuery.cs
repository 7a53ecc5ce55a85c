namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueTeamsQuery : IQuery
{
}
