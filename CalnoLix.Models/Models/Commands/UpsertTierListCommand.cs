namespace CalnoLix.Models.Commands;

public class UpsertTierListCommand : ICommand
{
}
