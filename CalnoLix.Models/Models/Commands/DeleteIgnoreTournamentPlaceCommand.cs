namespace CalnoLix.Models.Commands;

public class DeleteIgnoreTournamentPlaceCommand : ICommand
{
}
