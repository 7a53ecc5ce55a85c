namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class TournamentPreviewEloMetricGroupStatisticsDto
{
}
