namespace CalnoLix.Models.Commands;

public class AccountLinkProviderCommand : ICommand
{
}
