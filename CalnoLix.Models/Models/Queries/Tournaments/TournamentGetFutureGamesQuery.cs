namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// The seating of a tournament's games that have not been played yet.
/// </summary>
public class TournamentGetFutureGamesQuery : IQuery
{
    public TournamentGetFutureGamesQuery()
    {
    }

    public TournamentGetFutureGamesQuery(int tournamentId)
    {
        TournamentId = tournamentId;
    }

    public int TournamentId { get; set; }
}
