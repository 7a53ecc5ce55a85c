/*
 * A read request for one league by LeagueId, which defaults to zero.
 */
namespace CalnoLix.Models.Queries.Fantasy;

public class GetLeagueQuery : IQuery
{
    public GetLeagueQuery()
    {
    }

    public GetLeagueQuery(int leagueId) => LeagueId = leagueId;

    public int LeagueId { get; set; }
}
