namespace CalnoLix.Models.Commands;

public class SetMainPlayerInfoCommand : ICommand
{
}
