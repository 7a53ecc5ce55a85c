using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// A player's Elo change at one tournament: rating before and after, and the place taken.
/// </summary>
public class EloRatingByTournamentDto
{
    public int Id { get; set; }

    public MafiaPlayerInfoDto PlayerInfo { get; set; } = new();

    public MafiaTournamentDto Tournament { get; set; } = new();

    public MafiaEloType EloType { get; set; }

    /// <summary>
    /// Rating region of a regional Elo; null for the global rating.
    /// </summary>
    public Regions? Region { get; set; }

    public decimal EloBefore { get; set; }

    public decimal EloAfter { get; set; }

    public decimal EloDiff => EloAfter - EloBefore;

    public int Place { get; set; }

    public int PlayersCount { get; set; }

    /// <summary>
    /// Tournaments the player had counted in this rating up to and including this one.
    /// </summary>
    public int TotalTournamentsCount { get; set; }

    /// <summary>
    /// Strength band of a rating, by steps of 100 from 1000 (the rating of a new player):
    /// below 1000 Beginner, 1000-1099 Novice, 1100-1199 Amateur, 1200-1299 Experienced,
    /// 1300-1399 Strong, 1400 and above Elite.
    /// </summary>
    public static EloStatusEnum GetEloStatus(decimal elo) => elo switch
    {
        < 1000m => EloStatusEnum.Beginner,
        < 1100m => EloStatusEnum.Novice,
        < 1200m => EloStatusEnum.Amateur,
        < 1300m => EloStatusEnum.Experienced,
        < 1400m => EloStatusEnum.Strong,
        _ => EloStatusEnum.Elite
    };
}
