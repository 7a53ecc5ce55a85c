namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class SheriffGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
}
