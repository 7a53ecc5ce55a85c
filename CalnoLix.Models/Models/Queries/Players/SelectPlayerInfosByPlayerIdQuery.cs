namespace CalnoLix.Models.Queries.Players;

/// <summary>
/// Every organisation account of one player.
/// </summary>
public class SelectPlayerInfosByPlayerIdQuery : IQuery
{
    public SelectPlayerInfosByPlayerIdQuery()
    {
    }

    public SelectPlayerInfosByPlayerIdQuery(int playerId)
    {
        PlayerId = playerId;
    }

    public int PlayerId { get; set; }
}
