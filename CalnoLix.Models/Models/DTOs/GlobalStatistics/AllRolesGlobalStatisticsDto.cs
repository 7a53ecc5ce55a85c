namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// LxGlobalStatistics holds average best-move (ЛХ) points, not a fraction.
/// </summary>
public class AllRolesGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
    public Dictionary<GlobalStatisticsTopEnum, double>? LxGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? FirstBloodGlobalStatistics { get; set; }
    public Dictionary<GlobalStatisticsTopEnum, double>? SheriffKillRateGlobalStatistics { get; set; }
}
