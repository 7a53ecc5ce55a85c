/*
 * Adds one more threshold dictionary, named as in the mafia statistics.
 */
namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class DonGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
    public Dictionary<GlobalStatisticsTopEnum, double>? SheriffKillRateGlobalStatistics { get; set; }
}
