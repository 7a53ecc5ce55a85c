namespace CalnoLix.Models.Commands;

public class FantasyAddPlayerToTeamCommand : ICommand
{
}
