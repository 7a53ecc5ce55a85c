using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.DTOs.ComparePlayers;

/// <summary>
/// Two players compared: each one's own statistics and the games they played together, split by
/// the teams they were on (Red/Black, player 1 first). Win rates are percentages (0–100) from
/// player 1's side; LX is the best move (ПУ) count of a first-killed player.
/// </summary>
public class PlayersComparisonResultDto
{
    public MafiaPlayerInfoDto Player1 { get; set; } = new();
    public MafiaPlayerInfoDto Player2 { get; set; } = new();

    public IndividualPlayerStatisticsDto Player1Statistics { get; set; } = new();
    public IndividualPlayerStatisticsDto Player2Statistics { get; set; } = new();

    /// <summary>
    /// Games both played on opposite teams that each of them won.
    /// </summary>
    public int Player1Wins { get; set; }
    public int Player2Wins { get; set; }

    public List<MafiaGameDto> GamesTogether { get; set; } = new();
    public List<MafiaGameDto> GamesRedRed { get; set; } = new();
    public List<MafiaGameDto> GamesBlackBlack { get; set; } = new();
    public List<MafiaGameDto> GamesRedBlack { get; set; } = new();
    public List<MafiaGameDto> GamesBlackRed { get; set; } = new();

    public double WinRateRedRed { get; set; }
    public double WinRateBlackBlack { get; set; }
    public double WinRateRedBlack { get; set; }
    public double WinRateBlackRed { get; set; }

    public int Player1RedRedLX { get; set; }
    public double Player1RedRedLXRate { get; set; }
    public int Player2RedRedLX { get; set; }
    public double Player2RedRedLXRate { get; set; }
    public int Player1RedBlackLX { get; set; }
    public double Player1RedBlackLXRate { get; set; }
    public int Player2BlackRedLX { get; set; }
    public double Player2BlackRedLXRate { get; set; }
}
