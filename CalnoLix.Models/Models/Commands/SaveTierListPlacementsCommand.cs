namespace CalnoLix.Models.Commands;

public class SaveTierListPlacementsCommand : ICommand
{
}
