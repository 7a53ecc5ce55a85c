/*
 * Names the sign-in provider to detach; empty string by default.
 */
namespace CalnoLix.Models.Commands;

public class AccountUnlinkProviderCommand : ICommand
{
    public string Provider { get; set; } = string.Empty;
}
