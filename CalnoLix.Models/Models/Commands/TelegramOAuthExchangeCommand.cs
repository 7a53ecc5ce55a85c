namespace CalnoLix.Models.Commands;

/// <summary>
/// Exchanges the code of Telegram's OAuth redirect for an id token.
/// </summary>
public class TelegramOAuthExchangeCommand : ICommand
{
    public string Code { get; set; } = string.Empty;

    public string RedirectUri { get; set; } = string.Empty;
}
