/*
 * Gives an approved artifact, by its id, to one team member.
 */
namespace CalnoLix.Models.Commands;

public class FantasyAddArtifactToTeamMemberCommand : ICommand
{
    public int TeamMemberId { get; set; }

    public int ApprovedArtifactId { get; set; }
}
