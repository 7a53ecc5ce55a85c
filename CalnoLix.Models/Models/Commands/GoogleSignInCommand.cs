namespace CalnoLix.Models.Commands;

public class GoogleSignInCommand : ICommand
{
}
