using CalnoLix.Models.DTOs;
using CalnoLix.Utils;

namespace CalnoLix.Models.Pairwise;

/// <summary>
/// The player pool being set up in the pool step of the pairwise-poll and tier-list editors: a
/// range of places in an Elo 2.0 rating, the participants of a tournament, or a hand-picked list.
/// </summary>
public class PlayerPoolConfig
{
    /// <summary>Regions a rating pool can be limited to, in the order the picker lists them.</summary>
    public static IReadOnlyList<Regions> RegionOptions { get; } =
    [
        Regions.Europe,
        Regions.Ukraine,
        Regions.America,
        Regions.Asia,
        Regions.Caucasus,
        Regions.Israel,
        Regions.Online,
        Regions.Offline
    ];

    public PlayerPoolTypeChoice PoolTypeChoice { get; set; } = PlayerPoolTypeChoice.Elo2AllTime;

    public bool IsTournamentPool => PoolTypeChoice == PlayerPoolTypeChoice.Tournament;

    public bool IsCustomPool => PoolTypeChoice == PlayerPoolTypeChoice.Custom;

    public bool IsRatingPool => !IsTournamentPool && !IsCustomPool;

    public PlayerPoolType PoolType => PoolTypeChoice switch
    {
        PlayerPoolTypeChoice.Tournament => PlayerPoolType.Tournament,
        PlayerPoolTypeChoice.Custom => PlayerPoolType.Custom,
        _ => PlayerPoolType.Rating
    };

    /// <summary>The rating of a rating pool; null for tournament and custom pools.</summary>
    public MafiaEloType? EloType => PoolTypeChoice switch
    {
        PlayerPoolTypeChoice.Elo2AllTime => MafiaEloType.AllTimeV2,
        PlayerPoolTypeChoice.Elo2LastYear => MafiaEloType.OneYearV2,
        PlayerPoolTypeChoice.Elo2Season2026 => MafiaEloType.Year2026V2,
        _ => null
    };

    public int? TournamentId { get; set; }

    /// <summary>First place of the rating range, 1 being the top.</summary>
    public int PoolRankFrom { get; set; } = 1;

    public int PoolRankTo { get; set; } = 100;

    public bool IsGlobalRegion { get; set; } = true;

    public List<Regions> SelectedRegions { get; set; } = new();

    public bool ShowInactivePlayers { get; set; }

    public List<MafiaPlayerInfoDto> CustomPlayers { get; set; } = new();

    /// <summary>Players left out of a rating or tournament pool.</summary>
    public List<MafiaPlayerInfoDto> ExcludedPlayers { get; set; } = new();

    /// <summary>The regions to send: empty for the global rating and for non-rating pools.</summary>
    public List<Regions> RegionsForCommand =>
        IsRatingPool && !IsGlobalRegion ? SelectedRegions.Distinct().ToList() : new List<Regions>();

    public List<int> CustomPlayerIds =>
        IsCustomPool ? CustomPlayers.Select(player => player.PlayerId).Distinct().ToList() : new List<int>();

    public List<int> ExcludedPlayerIds =>
        IsCustomPool ? new List<int>() : ExcludedPlayers.Select(player => player.PlayerId).Distinct().ToList();

    /// <summary>The pool type choice that shows a stored Elo type; Elo 1.0 types map to their Elo 2.0 period.</summary>
    public static PlayerPoolTypeChoice FromEloType(MafiaEloType? eloType) => eloType switch
    {
        MafiaEloType.OneYearV2 or MafiaEloType.OneYear => PlayerPoolTypeChoice.Elo2LastYear,
        MafiaEloType.Year2026V2 or MafiaEloType.Year2026 => PlayerPoolTypeChoice.Elo2Season2026,
        _ => PlayerPoolTypeChoice.Elo2AllTime
    };

    /// <summary>
    /// A tournament pool needs a tournament; a custom pool needs minCustomPlayers to
    /// maxCustomPlayers players; a rating pool needs minRank ≤ from ≤ to and, unless global, at
    /// least one region.
    /// </summary>
    public bool IsValid(int minCustomPlayers, int maxCustomPlayers, int minRank = 1)
    {
        if (IsTournamentPool)
        {
            return TournamentId is > 0;
        }

        if (IsCustomPool)
        {
            var count = CustomPlayers.Select(player => player.PlayerId).Distinct().Count();
            return count >= minCustomPlayers && count <= maxCustomPlayers;
        }

        return PoolRankFrom >= minRank
               && PoolRankTo >= PoolRankFrom
               && (IsGlobalRegion || SelectedRegions.Count > 0);
    }
}
