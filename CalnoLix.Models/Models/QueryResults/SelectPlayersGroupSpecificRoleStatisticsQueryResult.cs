using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.QueryResults;

public class SelectPlayersGroupSpecificRoleStatisticsQueryResult
{
    public List<IndividualPlayerRoleStatisticsDto> PlayersStatistics { get; set; } = new();

    /// <summary>
    /// When the server counted these statistics.
    /// </summary>
    public DateTime Created { get; set; }
}
