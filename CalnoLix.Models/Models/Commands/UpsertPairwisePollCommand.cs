namespace CalnoLix.Models.Commands;

public class UpsertPairwisePollCommand : ICommand
{
}
