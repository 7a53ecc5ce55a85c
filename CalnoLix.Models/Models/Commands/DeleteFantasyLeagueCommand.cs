/*
 * Identifies the fantasy league to delete by its integer id.
 */
namespace CalnoLix.Models.Commands;

public class DeleteFantasyLeagueCommand : ICommand
{
    public int Id { get; set; }
}
