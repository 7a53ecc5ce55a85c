namespace CalnoLix.Models.DTOs.Pairwise;

/// <summary>Where the user put a player on a tier list; a null TierOrder means the tray.</summary>
public class TierListPlacementDto
{
    public int PlayerId { get; set; }

    public int? TierOrder { get; set; }

    /// <summary>Position inside the tier (or the tray), from 0.</summary>
    public int Position { get; set; }
}
