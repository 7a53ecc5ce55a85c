namespace CalnoLix.Models.QueryResults;

public class SearchLeagueTeamByNameQueryResult
{
}
