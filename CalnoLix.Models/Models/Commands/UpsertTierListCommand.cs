/*
 * Carries a tier list's name, tiers and player-pool settings plus the caller's email; the pool is
 * described by type, Elo type, regions, a rank range, a tournament, and custom and excluded player
 * ids.
 */
using CalnoLix.Models.Pairwise;
using CalnoLix.Utils;

namespace CalnoLix.Models.Commands;

/// <summary>Creates a tier list (Id null) or edits one; the pool is fixed at creation.</summary>
public class UpsertTierListCommand : ICommand
{
    public int? Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    public int? RatingTopLimit { get; set; }

    public List<TierListTierInput> Tiers { get; set; } = new();

    public PlayerPoolType PoolType { get; set; }

    public MafiaEloType? PoolEloType { get; set; }

    public List<Regions> PoolRegions { get; set; } = new();

    public int PoolRankFrom { get; set; }

    public int PoolRankTo { get; set; }

    public int? TournamentId { get; set; }

    /// <summary>
    /// Both id lists start empty rather than null, so a handler can enumerate them without a null
    /// check.
    /// </summary>
    public List<int> CustomPlayerIds { get; set; } = new();

    public List<int> ExcludedPlayerIds { get; set; } = new();

    public bool ShowInactivePlayers { get; set; }

    public string? CurrentUserEmail { get; set; }
}
