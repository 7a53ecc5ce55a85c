namespace CalnoLix.Models.DTOs.Fantasy;

public class FantasyLeagueUserTeamMemberDto
{
}
