/*
 * Adds one more threshold dictionary, named as in the don statistics.
 */
namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class MafiaGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
    public Dictionary<GlobalStatisticsTopEnum, double>? SheriffKillRateGlobalStatistics { get; set; }
}
