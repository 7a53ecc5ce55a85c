/*
 * Carries the Google id token presented to sign a user in.
 */
namespace CalnoLix.Models.Commands;

public class GoogleSignInCommand : ICommand
{
    public string IdToken { get; set; } = string.Empty;
}
