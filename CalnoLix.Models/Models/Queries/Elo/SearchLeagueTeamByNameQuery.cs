namespace CalnoLix.Models.Queries.Elo;

public class SearchLeagueTeamByNameQuery : IQuery
{
}
