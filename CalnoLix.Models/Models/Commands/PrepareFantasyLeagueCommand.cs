namespace CalnoLix.Models.Commands;

public class PrepareFantasyLeagueCommand : ICommand
{
}
