namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// One player's statistics in one role; Role is null for all roles together (and for the red or
/// black side as a whole). Rates are percentages (42.5 = 42.5%); LxRate is the average best-move
/// (ЛХ) result per first-blood game.
/// </summary>
public class IndividualPlayerRoleStatisticsDto
{
    public MafiaPlayerInfoDto Player { get; set; } = new();
    public MafiaRolesEnum? Role { get; set; }

    /// <summary>
    /// The player's current and maximum Elo, where the statistics carry it.
    /// </summary>
    public CurrentAndMaxEloDto? Elo { get; set; }

    public double PlayerStrength { get; set; }

    public int GamesCount { get; set; }
    public int Wins { get; set; }
    public double WinRate { get; set; }
    public int RedGamesCount { get; set; }
    public int BlackGamesCount { get; set; }

    public double AverageBonus { get; set; }
    public double AverageBonusWon { get; set; }
    public double AverageBonusLost { get; set; }
    public double AverageNegativeBonus { get; set; }
    public double AverageBonusInFirstBloodGames { get; set; }
    public double AverageBonusInNotFirstBloodGames { get; set; }

    public int GamesWithAddPointsCount { get; set; }
    public double GamesWithAddPointsRate { get; set; }
    public int GamesWithAddPointsWinCount { get; set; }
    public double GamesWithAddPointsWinRate { get; set; }
    public int GamesWithAddPointsLostCount { get; set; }
    public double GamesWithAddPointsLostRate { get; set; }
    public int GamesWithHighAddPointsCount { get; set; }
    public double GamesWithHighAddPointsRate { get; set; }
    public int GamesWithNegativePointsCount { get; set; }
    public double GamesWithNegativePointsRate { get; set; }

    /// <summary>
    /// Times the player was killed first (first blood, ПУ); FirstBloodRate is per red game.
    /// </summary>
    public int CountOfFirstBlood { get; set; }
    public double FirstBloodRate { get; set; }
    public int FirstBloodGamesCount { get; set; }
    public int NotFirstBloodGamesCount { get; set; }
    public int WinsInFirstBloodGamesCount { get; set; }
    public int WinsInNotFirstBloodGamesCount { get; set; }
    public double WinRateInFirstBloodGames { get; set; }
    public double WinRateInNotFirstBloodGames { get; set; }

    public double LxRate { get; set; }
    public List<LxCountDto> LxCounts { get; set; } = new();

    /// <summary>
    /// First-night sheriff kills; SheriffKillRate is per black game.
    /// </summary>
    public int SheriffKillCount { get; set; }
    public double SheriffKillRate { get; set; }

    /// <summary>
    /// How many first-blood games ended with a given best-move result.
    /// </summary>
    public class LxCountDto
    {
        /// <summary>
        /// Number of black players named in the best move (0 to 3).
        /// </summary>
        public int Lx { get; set; }

        /// <summary>
        /// The label of the result as the statistics show it.
        /// </summary>
        public string LxString { get; set; } = string.Empty;

        public int Count { get; set; }
    }
}
