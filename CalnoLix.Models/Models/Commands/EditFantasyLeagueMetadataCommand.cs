namespace CalnoLix.Models.Commands;

public class EditFantasyLeagueMetadataCommand : ICommand
{
}
