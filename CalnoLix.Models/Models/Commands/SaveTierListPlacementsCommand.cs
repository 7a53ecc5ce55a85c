/*
 * Saves one user's placements on the tier list identified by PollId, all in one command.
 */
namespace CalnoLix.Models.Commands;

public class SaveTierListPlacementsCommand : ICommand
{
    /// <summary>Id of the tier list.</summary>
    public int PollId { get; set; }

    public List<TierListPlacementInput> Placements { get; set; } = new();

    public string? CurrentUserEmail { get; set; }
}
