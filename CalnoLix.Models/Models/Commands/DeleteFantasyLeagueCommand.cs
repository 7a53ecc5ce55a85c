namespace CalnoLix.Models.Commands;

public class DeleteFantasyLeagueCommand : ICommand
{
}
