using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// Number of rows in an Elo top, for paging; a null region means all regions.
/// </summary>
public class GetEloTopCountQuery : IQuery
{
    public GetEloTopCountQuery()
    {
    }

    public GetEloTopCountQuery(MafiaEloType eloType, Regions? region)
    {
        EloType = eloType;
        Region = region;
    }

    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
}
