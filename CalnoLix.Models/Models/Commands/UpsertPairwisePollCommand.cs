/*
 * Carries every setting of a pairwise poll: how pairs are picked and for how many rounds, when a
 * result counts as reliable, and which players make up the pool.
 */
using CalnoLix.Models.Pairwise;
using CalnoLix.Utils;

namespace CalnoLix.Models.Commands;

/// <summary>Creates a pairwise poll (Id null) or edits one; the pool is fixed at creation.</summary>
public class UpsertPairwisePollCommand : ICommand
{
    public int? Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string QuestionText { get; set; } = string.Empty;

    public PairwisePollMode PollMode { get; set; }

    public PairwisePairingStrategy PairingStrategy { get; set; }

    public int RoundsCount { get; set; }

    public int MinComparisonsForReliable { get; set; }

    public bool ShowStatsDuringVoting { get; set; }

    public int? RatingTopLimit { get; set; }

    /// <summary>
    /// PoolType and the fields down to ShowInactivePlayers describe the pool; the lists start
    /// empty, never null.
    /// </summary>
    public PlayerPoolType PoolType { get; set; }

    public MafiaEloType? PoolEloType { get; set; }

    public List<Regions> PoolRegions { get; set; } = new();

    /// <summary>
    /// Rank bounds are plain ints, so both are 0 unless set.
    /// </summary>
    public int PoolRankFrom { get; set; }

    public int PoolRankTo { get; set; }

    public int? TournamentId { get; set; }

    public List<int> CustomPlayerIds { get; set; } = new();

    public List<int> ExcludedPlayerIds { get; set; } = new();

    public bool ShowInactivePlayers { get; set; }

    public string? CurrentUserEmail { get; set; }

    public bool IsAdmin { get; set; }
}
