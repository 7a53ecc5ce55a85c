namespace CalnoLix.Models.Commands;

public class UpsertQuizLeagueCommand : ICommand
{
}
