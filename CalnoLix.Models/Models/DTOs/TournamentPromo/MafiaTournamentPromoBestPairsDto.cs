using CalnoLix.Models.DTOs.ComparePlayers;

namespace CalnoLix.Models.DTOs.TournamentPromo;

/// <summary>Notable pairs among a tournament's (or a group's) players.</summary>
public class MafiaTournamentPromoBestPairsDto
{
    /// <summary>Null until the server has started building the data; false once it is ready.</summary>
    public bool? IsPending { get; set; }

    /// <summary>How many pairs were considered.</summary>
    public int TotalBestPairs { get; set; }

    public List<SmallPlayersComparisonResultDto> TopStrongestRedPairs { get; set; } = new();

    public List<SmallPlayersComparisonResultDto> TopWeakestRedPairs { get; set; } = new();

    public List<SmallPlayersComparisonResultDto> StrongestBlackPairs { get; set; } = new();

    public List<SmallPlayersComparisonResultDto> WeakestBlackPairs { get; set; } = new();

    public List<SmallPlayersComparisonResultDto> TheMostGamesTogetherPairs { get; set; } = new();

    public List<SmallPlayersComparisonResultDto> TheLeastGamesTogetherPairs { get; set; } = new();
}
