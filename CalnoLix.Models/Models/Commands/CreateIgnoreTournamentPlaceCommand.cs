namespace CalnoLix.Models.Commands;

public class CreateIgnoreTournamentPlaceCommand : ICommand
{
}
