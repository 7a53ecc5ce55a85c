namespace CalnoLix.Models.Commands;

public class FantasyAddArtifactToTeamMemberCommand : ICommand
{
}
