/*
 * Declares two asynchronous operations, CalculateEloAsync and CalculateFantasyAsync, each taking a
 * player statistics record and returning no result.
 */
using System.Threading.Tasks;
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.WebUI.Services.Interfaces
{
    internal interface IMafiaCalculationService
    {
        Task CalculateEloAsync(PlayerStatisticsDto playerStatistics);

        Task CalculateFantasyAsync(PlayerStatisticsDto playerStatistics);
    }
}
