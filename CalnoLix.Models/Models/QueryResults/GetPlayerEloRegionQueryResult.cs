using CalnoLix.Utils;

namespace CalnoLix.Models.QueryResults;

public class GetPlayerEloRegionQueryResult
{
    /// <summary>
    /// Elo region by player id; players without a rating are left out.
    /// </summary>
    public Dictionary<int, Regions> PlayerEloRegions { get; set; } = new();
}
