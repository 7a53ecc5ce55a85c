/*
 * A count request for one league, named by LeagueId, which defaults to zero.
 */
namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueTeamsCountQuery : IQuery
{
    public SelectLeagueTeamsCountQuery()
    {
    }

    public SelectLeagueTeamsCountQuery(int leagueId) => LeagueId = leagueId;

    public int LeagueId { get; set; }
}
