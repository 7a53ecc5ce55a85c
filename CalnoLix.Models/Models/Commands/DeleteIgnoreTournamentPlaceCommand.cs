/*
 * Identifies the ignored tournament-place record to delete by its id.
 */
namespace CalnoLix.Models.Commands;

public class DeleteIgnoreTournamentPlaceCommand : ICommand
{
    public int Id { get; set; }
}
