namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>An artifact attached to a team member, by its approved-artifact id.</summary>
public class FantasyLeagueUserTeamMemberArtifactDto
{
    public int ApprovedArtifactId { get; set; }

    public bool? Active { get; set; }
}
