namespace CalnoLix.Models.DTOs.GlobalStatistics;

public enum GlobalStatisticsTopEnum
{
}
