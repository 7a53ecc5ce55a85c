using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// A player's place (1-based) in an Elo top; a null region means all regions.
/// </summary>
public class GetPlayerRankInEloQuery : IQuery
{
    public GetPlayerRankInEloQuery()
    {
    }

    public GetPlayerRankInEloQuery(int playerId, MafiaEloType eloType, Regions? region)
    {
        PlayerId = playerId;
        EloType = eloType;
        Region = region;
    }

    public int PlayerId { get; set; }
    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
}
