using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// A player who has stopped playing, with the main figures of the career.
/// </summary>
public class MemorialDataQueryResult
{
    public int PlayerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? AvatarUrl { get; set; }

    /// <summary>
    /// Best Elo ever reached; null when the player was never rated.
    /// </summary>
    public decimal? MaxElo { get; set; }

    public int TotalGames { get; set; }
    public DateTime FirstGameDate { get; set; }
    public int MonthsCareerLength { get; set; }
    public int DaysSinceLastGame { get; set; }
    public string? MostPopularCity { get; set; }

    public MafiaPlayerInfoDto BuildPlayerInfo() => new()
    {
        PlayerId = PlayerId,
        Name = Name,
        AvatarUrl = AvatarUrl
    };
}
