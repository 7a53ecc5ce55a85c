/*
 * Carries the Telegram id token presented to sign a user in.
 */
namespace CalnoLix.Models.Commands;

public class TelegramSignInCommand : ICommand
{
    public string IdToken { get; set; } = string.Empty;
}
