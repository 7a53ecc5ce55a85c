using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;

namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// Insights for one upcoming game. The Top*PlayerIds lists are precomputed rankings of the seated
/// players (best first); null or empty means the client ranks them itself.
/// </summary>
public class FutureGameInsightsDto
{
    public MafiaTournamentPromoGameDto Game { get; set; } = new();
    public MafiaTournamentPromoBestPairsDto GamesBestPairs { get; set; } = new();
    public List<int>? TopRedFirstBloodWinRatePlayerIds { get; set; }
    public List<int>? TopRedNotFirstBloodWinRatePlayerIds { get; set; }
}
