/*
 * Holds one fantasy team: its owning registration, name, running totals, optional advisor and the
 * members filling its slots.
 */
namespace CalnoLix.Models.DTOs.Fantasy;

public class FantasyLeagueUserTeamDto
{
    public int Id { get; set; }

    /// <summary>The league user (registration) that owns the team.</summary>
    public int UserId { get; set; }

    public string TeamName { get; set; } = string.Empty;

    public decimal? TotalPoints { get; set; }

    public int? TournamentsCount { get; set; }

    /// <summary>
    /// May be null, while Members always starts as an empty list.
    /// </summary>
    public FantasyLeagueUserTeamAdvisorDto? Advisor { get; set; }

    public List<FantasyLeagueUserTeamMemberDto> Members { get; set; } = new();
}
