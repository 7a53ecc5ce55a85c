namespace CalnoLix.Models.Commands;

public class SetPlayerForCurrentUserCommand : ICommand
{
}
