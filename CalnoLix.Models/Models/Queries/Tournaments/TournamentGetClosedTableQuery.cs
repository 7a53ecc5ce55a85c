namespace CalnoLix.Models.Queries.Tournaments;

public class TournamentGetClosedTableQuery : IQuery
{
    public TournamentGetClosedTableQuery()
    {
    }

    public TournamentGetClosedTableQuery(int tournamentId, bool useEstimatedAddPoints, bool forceReload)
    {
        TournamentId = tournamentId;
        UseEstimatedAddPoints = useEstimatedAddPoints;
        ForceReload = forceReload;
    }

    public int TournamentId { get; set; }

    /// <summary>Also estimate extra points for games whose score sheet lacks them.</summary>
    public bool UseEstimatedAddPoints { get; set; }

    /// <summary>Rebuild the table on the server instead of serving its cached copy.</summary>
    public bool ForceReload { get; set; }
}
