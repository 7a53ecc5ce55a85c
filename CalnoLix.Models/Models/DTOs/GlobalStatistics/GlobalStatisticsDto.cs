namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class GlobalStatisticsDto
{
}
