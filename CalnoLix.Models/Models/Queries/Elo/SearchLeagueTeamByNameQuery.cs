namespace CalnoLix.Models.Queries.Elo;

/// <summary>Finds a team of a league by name and tells its rank and the page (of PageSize teams) it is on.</summary>
public class SearchLeagueTeamByNameQuery : IQuery
{
    public SearchLeagueTeamByNameQuery()
    {
    }

    public SearchLeagueTeamByNameQuery(int leagueId, string teamName, int pageSize)
    {
        LeagueId = leagueId;
        TeamName = teamName;
        PageSize = pageSize;
    }

    public int LeagueId { get; set; }

    public string TeamName { get; set; } = string.Empty;

    public int PageSize { get; set; }
}
