/*
 * Holds a league id plus Skip and Take, so a caller pages by raising Skip by Take.
 */
namespace CalnoLix.Models.Queries.Elo;

/// <summary>One page of a league's teams, best first.</summary>
public class SelectLeagueTeamsQuery : IQuery
{
    public SelectLeagueTeamsQuery()
    {
    }

    public SelectLeagueTeamsQuery(int leagueId, int skip, int take)
    {
        LeagueId = leagueId;
        Skip = skip;
        Take = take;
    }

    public int LeagueId { get; set; }

    /// <summary>
    /// Teams passed over before the page starts; for example, page 3 of 20 teams is Skip 40, Take
    /// 20.
    /// </summary>
    public int Skip { get; set; }

    public int Take { get; set; }
}
