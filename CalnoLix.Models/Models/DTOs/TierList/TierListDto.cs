using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs.TierList;

public class TierListDto
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    /// <summary>The rating shows only this many places; null or 0 shows all.</summary>
    public int? RatingTopLimit { get; set; }

    public int PoolSize { get; set; }

    /// <summary>Set for a pool taken from a tournament.</summary>
    public string? PoolTournamentName { get; set; }

    /// <summary>Set for a pool taken from a rating range; null for tournament and custom pools.</summary>
    public int? PoolRankFrom { get; set; }

    public int? PoolRankTo { get; set; }

    public MafiaEloType? PoolEloType { get; set; }

    /// <summary>Regions of a rating pool; empty for the global rating.</summary>
    public List<Regions> PoolRegionsList { get; set; } = new();
}
