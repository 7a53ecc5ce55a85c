namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class DonGlobalStatisticsDto : BaseRoleGlobalStatisticsDto
{
}
