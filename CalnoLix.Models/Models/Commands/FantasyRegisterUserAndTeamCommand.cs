namespace CalnoLix.Models.Commands;

public class FantasyRegisterUserAndTeamCommand : ICommand
{
}
