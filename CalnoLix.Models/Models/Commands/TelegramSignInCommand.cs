namespace CalnoLix.Models.Commands;

public class TelegramSignInCommand : ICommand
{
}
