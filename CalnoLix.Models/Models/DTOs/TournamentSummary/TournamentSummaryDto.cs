namespace CalnoLix.Models.DTOs.TournamentSummary;

public class TournamentSummaryDto
{
    public MafiaTournamentDto Tournament { get; set; } = new();

    /// <summary>Final standings: Value is the place, Value2 the points.</summary>
    public List<PlayerTournamentResultsDto> Places { get; set; } = new();

    public int TotalGames { get; set; }

    public int TotalCitizenWins { get; set; }

    public int TotalMafiaWins { get; set; }

    public double AverageElo { get; set; }

    public double MedianElo { get; set; }

    public double TotalElo { get; set; }

    /// <summary>Null when the tournament has no final.</summary>
    public double? AverageEloInFinal { get; set; }

    public double? MedianEloInFinal { get; set; }

    public double TotalAddPoints { get; set; }

    public double TotalNegativePoints { get; set; }

    public double AverageAddPointsWin { get; set; }

    public double AverageAddPointsLoss { get; set; }

    /// <summary>Average over the wins where an extra point was actually given.</summary>
    public double AverageNonZeroAddPointsWin { get; set; }

    public double AverageNonZeroAddPointsLoss { get; set; }

    public List<RefereeTournamentResultsDto> RefereesStatistics { get; set; } = new();

    public List<PlayerTournamentResultsDto> PlayersAverageAddPointsLossBeforeFinal { get; set; } = new();

    /// <summary>Players who called a full best move (three blacks); Value is how many times.</summary>
    public List<PlayerTournamentResultsDto> PlayersFullLx { get; set; } = new();

    /// <summary>Players with the largest Elo gain; Value is the gain.</summary>
    public List<PlayerTournamentResultsDto> TopEloGain { get; set; } = new();

    /// <summary>One entry per high extra point given; Value is the amount.</summary>
    public List<PlayerTournamentResultsDto> PlayersHighAddPoints { get; set; } = new();
}
