namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// The Elo region each of the given players is rated in.
/// </summary>
public class GetPlayerEloRegionQuery : IQuery
{
    public GetPlayerEloRegionQuery()
    {
    }

    public GetPlayerEloRegionQuery(int[] playerIds)
    {
        PlayerIds = playerIds;
    }

    public int[] PlayerIds { get; set; } = [];
}
