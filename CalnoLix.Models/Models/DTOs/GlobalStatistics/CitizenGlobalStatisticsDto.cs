namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class CitizenGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
}
