using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// The players standing at the given places (1-based) of an Elo top.
/// </summary>
public class SelectPlayersByRankQuery : IQuery
{
    public SelectPlayersByRankQuery()
    {
    }

    public SelectPlayersByRankQuery(int[] ranksToSelect, MafiaEloType eloType, Regions? region)
    {
        RanksToSelect = ranksToSelect;
        EloType = eloType;
        Region = region;
    }

    public int[] RanksToSelect { get; set; } = [];
    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
}
