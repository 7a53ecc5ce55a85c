/*
 * Holds the optional ID token from a Telegram OAuth exchange.
 */
namespace CalnoLix.Models.DTOs.User;

public class TelegramOAuthExchangeResultDto
{
    public string? IdToken { get; set; }
}
