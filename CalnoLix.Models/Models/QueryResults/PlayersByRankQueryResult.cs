using CalnoLix.Models.DTOs;
using CalnoLix.Utils;

namespace CalnoLix.Models.QueryResults;

public class PlayersByRankQueryResult
{
    /// <summary>
    /// The Elo row of the player at each requested place (1-based); places nobody holds are left out.
    /// </summary>
    public Dictionary<int, EloRatingByTournamentDto> PlayersRank { get; set; } = new();
    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
}
