/*
 * Adds two extra dictionaries, named the same as those in the citizen statistics.
 */
namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class SheriffGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
    public Dictionary<GlobalStatisticsTopEnum, double>? LxGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? FirstBloodGlobalStatistics { get; set; }
}
