namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class MafiaGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
}
