using CalnoLix.Models;
using CalnoLix.Utils;

namespace CalnoLix.DAL.DboModels.DboCustomResults;

/// <summary>
/// One tournament of a player: where it was, how the player placed and how each role went.
/// </summary>
public class PlayerTournamentStatisticsDto
{
    public int TournamentId { get; set; }
    public string TournamentName { get; set; } = string.Empty;
    public string TournamentUrl { get; set; } = string.Empty;
    public DateTime TournamentDate { get; set; }
    public MafiaOrganizations Organization { get; set; }
    public Cities City { get; set; }

    public int Place { get; set; }
    public int PlayersCount { get; set; }

    /// <summary>
    /// Set when the place must not count (e.g. a side event); null means not ignored.
    /// </summary>
    public bool? Ignore { get; set; }

    public int TotalGames { get; set; }
    public double AverageBonus { get; set; }
    public double AverageBonusWon { get; set; }
    public double AverageBonusLost { get; set; }

    public int WonCitizen { get; set; }
    public int TotalCitizen { get; set; }
    public int WonSheriff { get; set; }
    public int TotalSheriff { get; set; }
    public int WonMafia { get; set; }
    public int TotalMafia { get; set; }
    public int WonDon { get; set; }
    public int TotalDon { get; set; }

    public bool IsLargeTournament() => LargeTournamentRules.IsLargeTournament(this);
}
