namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class AllRolesGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
}
