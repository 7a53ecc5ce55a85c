namespace CalnoLix.Models.Queries.Players;

/// <summary>
/// The summary card of one favourite player.
/// </summary>
public class GetFavouritePlayerStatisticsQuery : IQuery
{
    public GetFavouritePlayerStatisticsQuery()
    {
    }

    public GetFavouritePlayerStatisticsQuery(int playerId)
    {
        PlayerId = playerId;
    }

    public int PlayerId { get; set; }
}
