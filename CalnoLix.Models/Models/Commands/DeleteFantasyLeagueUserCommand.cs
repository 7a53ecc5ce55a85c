namespace CalnoLix.Models.Commands;

public class DeleteFantasyLeagueUserCommand : ICommand
{
}
