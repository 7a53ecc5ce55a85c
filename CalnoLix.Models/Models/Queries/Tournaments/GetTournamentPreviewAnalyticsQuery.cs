namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>Participants of a tournament with their rating of the given Elo type before it.</summary>
public class GetTournamentPreviewAnalyticsQuery : IQuery
{
    public GetTournamentPreviewAnalyticsQuery()
    {
    }

    public GetTournamentPreviewAnalyticsQuery(int tournamentId, MafiaEloType eloType)
    {
        TournamentId = tournamentId;
        EloType = eloType;
    }

    public int TournamentId { get; set; }

    public MafiaEloType EloType { get; set; }
}
