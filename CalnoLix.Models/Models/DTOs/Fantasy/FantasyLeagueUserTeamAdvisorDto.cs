namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>The advisor a team has taken on, by its approved-advisor id.</summary>
public class FantasyLeagueUserTeamAdvisorDto
{
    public int? ApprovedAdvisorId { get; set; }
}
