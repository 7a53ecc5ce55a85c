namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// Achievements (places, best-player titles) won at a tournament.
/// </summary>
public class SelectTournamentAchievementsQuery : IQuery
{
    public SelectTournamentAchievementsQuery()
    {
    }

    public SelectTournamentAchievementsQuery(int tournamentId)
    {
        TournamentId = tournamentId;
    }

    public int TournamentId { get; set; }
}
