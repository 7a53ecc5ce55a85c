namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// The registered participants of a tournament.
/// </summary>
public class TournamentGetParticipantsQuery : IQuery
{
    public TournamentGetParticipantsQuery()
    {
    }

    public TournamentGetParticipantsQuery(int tournamentId)
    {
        TournamentId = tournamentId;
    }

    public int TournamentId { get; set; }
}
