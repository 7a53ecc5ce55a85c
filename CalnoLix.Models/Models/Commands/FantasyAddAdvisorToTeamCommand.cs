namespace CalnoLix.Models.Commands;

public class FantasyAddAdvisorToTeamCommand : ICommand
{
}
