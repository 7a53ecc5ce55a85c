/*
 * A read request that names one league by LeagueId, which the parameterless constructor leaves at
 * zero.
 */
namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueApprovedAdvisorsQuery : IQuery
{
    public SelectLeagueApprovedAdvisorsQuery()
    {
    }

    public SelectLeagueApprovedAdvisorsQuery(int leagueId) => LeagueId = leagueId;

    public int LeagueId { get; set; }
}
