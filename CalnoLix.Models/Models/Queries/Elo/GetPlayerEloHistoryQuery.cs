using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// A player's Elo after each tournament, newest first: skips Skip rows and takes Count.
/// </summary>
public class GetPlayerEloHistoryQuery : IQuery
{
    public GetPlayerEloHistoryQuery()
    {
    }

    public GetPlayerEloHistoryQuery(int playerId, MafiaEloType eloType, Regions? region, int skip, int count)
    {
        PlayerId = playerId;
        EloType = eloType;
        Region = region;
        Skip = skip;
        Count = count;
    }

    public int PlayerId { get; set; }
    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
    public int Skip { get; set; }
    public int Count { get; set; }
}
