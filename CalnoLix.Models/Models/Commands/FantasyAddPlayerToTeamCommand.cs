namespace CalnoLix.Models.Commands;

/// <summary>Puts a player into a slot of a team, replacing whoever held it; answers the member id.</summary>
public class FantasyAddPlayerToTeamCommand : ICommand
{
    public int TeamId { get; set; }

    public int PlayerId { get; set; }

    /// <summary>Slot number, 1..4.</summary>
    public byte Slot { get; set; }
}
