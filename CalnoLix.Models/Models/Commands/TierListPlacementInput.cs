namespace CalnoLix.Models.Commands;

/// <summary>A player's place on the user's tier list; a null TierOrder puts the player back in the tray.</summary>
public class TierListPlacementInput
{
    public int PlayerId { get; set; }

    public int? TierOrder { get; set; }

    public int Position { get; set; }
}
