namespace CalnoLix.Models.Commands;

public class TelegramOAuthExchangeCommand : ICommand
{
}
