using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Utils;

namespace CalnoLix.WebUI.Components.FantasyLeague;

/// <summary>
/// Snapshot of a player's starting statistics, used to build a fantasy card.
/// </summary>
public class PlayerFantasyCard
{
    public required MafiaPlayerInfoDto PlayerInfo { get; set; }
    
    public Regions? EloRegion { get; set; }

    /// <summary>
    /// Also drives the card level on the player card: StartingElo / 10, truncated.
    /// </summary>
    public decimal StartingElo { get; set; }
    
    public int StartingEloPosition { get; set; }
    
    public decimal StartingWinRate { get; set; }
    
    /// <summary>
    /// Процент попадания в топ-3 на турнирах
    /// </summary>
    public decimal StartingTop3 { get; set; }
    
    /// <summary>
    /// Процент попадания в топ-10 на турнирах
    /// </summary>
    public decimal StartingTop10 { get; set; }
    
    /// <summary>
    /// Количество турниров за последние 3 месяца
    /// </summary>
    public int StartingTournamentsCountLast3Month { get; set; }


    // General rate

    /// <summary>
    /// Стартовое общее ELO
    /// </summary>
    public decimal StartingEloTotal { get; set; }
    
    /// <summary>
    /// Стартовая позиция в общем рейтинге ELO
    /// </summary>
    public int StartingEloTotalPosition { get; set; }
    
    /// <summary>
    /// Количество турниров за последние 6 месяцев
    /// </summary>
    public int StartingTournamentsCountLast6Month { get; set; }
    
    /// <summary>
    /// Количество турниров за последние 12 месяцев
    /// </summary>
    public int StartingTournamentsCountLast12Month { get; set; }
    
    // Red/Black statistics
    
    /// <summary>
    /// Стартовый процент побед за красных
    /// </summary>
    public decimal StartingWinRateRed { get; set; }
    
    /// <summary>
    /// Стартовый процент побед за раскрытых блэков
    /// </summary>
    public decimal StartingWinRateBlack { get; set; }
    
    // Game progression statistics
    
    /// <summary>
    /// Стартовый процент первого отстрела
    /// </summary>
    public decimal StartingFirstKilledRate { get; set; }
    
    /// <summary>
    /// Стартовое среднее Lx (количество игроков до ЛХ)
    /// </summary>
    public decimal? StartingAvgLx { get; set; }
    
    /// <summary>
    /// Стартовый процент взятия доп.баллов (0-1)
    /// </summary>
    public decimal StartingGamesWithAddPointsRate { get; set; }
    
    /// <summary>
    /// Стартовый процент взятия доп.баллов за красных (0-1)
    /// </summary>
    public decimal StartingGamesRedWithAddPointsRate { get; set; }
    
    /// <summary>
    /// Стартовый процент взятия доп.баллов за раскрытых Чёрных (0-1)
    /// </summary>
    public decimal StartingGamesBlackWithAddPointsRate { get; set; }

    /// <summary>
    /// Picks the card's CSS class, display name and role label; values outside the enum show as
    /// common.
    /// </summary>
    public FantasyCardRank Rank { get; set; }
}
