namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// A player's current and best Elo overall, this season and last year.
/// </summary>
public class GetPlayerMainEloRatingsQuery : IQuery
{
    public GetPlayerMainEloRatingsQuery()
    {
    }

    public GetPlayerMainEloRatingsQuery(int playerId)
    {
        PlayerId = playerId;
    }

    public int PlayerId { get; set; }
}
