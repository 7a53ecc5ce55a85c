namespace CalnoLix.Models.Commands;

public class AccountConfirmMergeCommand : ICommand
{
}
