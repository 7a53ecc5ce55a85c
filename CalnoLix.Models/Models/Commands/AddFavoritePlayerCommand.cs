namespace CalnoLix.Models.Commands;

public class AddFavoritePlayerCommand : ICommand
{
}
