namespace CalnoLix.Models.Commands;

public class AccountUnlinkProviderCommand : ICommand
{
}
