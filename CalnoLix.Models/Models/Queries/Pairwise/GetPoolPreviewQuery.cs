/*
 * Describes a pool configuration to preview: pool type, an optional Elo type, regions, a rank
 * range, an inactive-players switch, an optional tournament and custom player ids; both lists
 * start empty, not null.
 */
using CalnoLix.Models.Pairwise;
using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Pairwise;

/// <summary>Lists the players a pool configuration would take, strongest first.</summary>
public class GetPoolPreviewQuery : IQuery
{
    public PlayerPoolType PoolType { get; set; }

    public MafiaEloType? PoolEloType { get; set; }

    public List<Regions> PoolRegions { get; set; } = new();

    public int PoolRankFrom { get; set; }

    public int PoolRankTo { get; set; }

    public bool ShowInactivePlayers { get; set; }

    public int? TournamentId { get; set; }

    public List<int> CustomPlayerIds { get; set; } = new();
}
