namespace CalnoLix.Models.DTOs.TournamentSummary;

/// <summary>How a referee scored the games of one table at a tournament.</summary>
public class RefereeTournamentResultsDto
{
    public MafiaPlayerInfoDto? Referee { get; set; }

    /// <summary>0 for the final table.</summary>
    public int TableNumber { get; set; }

    public double AverageAddPoints { get; set; }

    public double AverageNegativePoints { get; set; }

    public double AverageAddPointsRed { get; set; }

    public double AverageAddPointsBlack { get; set; }
}
