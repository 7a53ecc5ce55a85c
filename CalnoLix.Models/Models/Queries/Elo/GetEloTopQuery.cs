using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// One page of an Elo top, best first: skips Skip rows and takes PerChunk. Null region and
/// organization mean no restriction.
/// </summary>
public class GetEloTopQuery : IQuery
{
    public GetEloTopQuery()
    {
    }

    public GetEloTopQuery(MafiaEloType eloType, Regions? region, MafiaOrganizations? organization, int skip, int perChunk)
    {
        EloType = eloType;
        Region = region;
        Organization = organization;
        Skip = skip;
        PerChunk = perChunk;
    }

    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
    public MafiaOrganizations? Organization { get; set; }
    public int Skip { get; set; }
    public int PerChunk { get; set; }
}
