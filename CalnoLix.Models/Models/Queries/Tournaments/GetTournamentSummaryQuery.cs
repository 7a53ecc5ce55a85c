/*
 * Names one tournament by TierListId's counterpart, TournamentId, which defaults to zero until
 * set.
 */
namespace CalnoLix.Models.Queries.Tournaments;

public class GetTournamentSummaryQuery : IQuery
{
    public GetTournamentSummaryQuery()
    {
    }

    public GetTournamentSummaryQuery(int tournamentId)
    {
        TournamentId = tournamentId;
    }

    public int TournamentId { get; set; }
}
