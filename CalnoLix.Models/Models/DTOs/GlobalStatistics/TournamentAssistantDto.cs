using CalnoLix.Models.DTOs.PlayerAssistent;

namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// The assistant of one player at one tournament: the statistics of everyone seated with the player
/// (the player too) and each coming game of the player.
/// </summary>
public class TournamentAssistantDto
{
    public List<MainPlayerPairStatisticsDto> ParticipantsStatistics { get; set; } = new();
    public List<FutureGameInsightsDto> FutureGamesInsights { get; set; } = new();
}
