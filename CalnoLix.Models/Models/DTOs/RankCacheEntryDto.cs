namespace CalnoLix.Models.DTOs;

/// <summary>
/// The part of a leaderboard row kept in the browser cache for one rank.
/// </summary>
public class RankCacheEntryDto
{
    public int PlayerId { get; set; }

    public string? Name { get; set; }

    public string? AvatarUrl { get; set; }

    public decimal EloAfter { get; set; }
}
