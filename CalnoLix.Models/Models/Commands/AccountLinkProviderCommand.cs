/*
 * Carries a provider name and the id token used to link it.
 */
namespace CalnoLix.Models.Commands;

public class AccountLinkProviderCommand : ICommand
{
    /// <summary>"google" or "telegram".</summary>
    public string Provider { get; set; } = string.Empty;

    public string IdToken { get; set; } = string.Empty;
}
