using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models;

public static class GamesStatusExtensions
{
    /// <summary>
    /// The caption shown on filter buttons and in filter summaries.
    /// </summary>
    public static string GetTitle(this GamesStatus status) => status switch
    {
        GamesStatus.Won => "Победы",
        GamesStatus.Lost => "Поражения",
        _ => status.ToString()
    };
}
