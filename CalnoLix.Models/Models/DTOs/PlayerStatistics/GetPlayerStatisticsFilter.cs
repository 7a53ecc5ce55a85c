using CalnoLix.Models.Queries;
namespace CalnoLix.Models.DTOs.PlayerStatistics;

public class GetPlayerStatisticsFilter : IQuery
{
}
