using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwisePollDto
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string QuestionText { get; set; } = string.Empty;

    public PairwisePollMode PollMode { get; set; }

    public PairwisePairingStrategy PairingStrategy { get; set; }

    public int RoundsCount { get; set; }

    public int MinComparisonsForReliable { get; set; }

    public bool ShowStatsDuringVoting { get; set; }

    /// <summary>Leaderboard shows only this many places; null or 0 shows all.</summary>
    public int? RatingTopLimit { get; set; }

    public int VotesCount { get; set; }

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
