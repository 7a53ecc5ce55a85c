using CalnoLix.Models.DTOs.PlayerAssistent;

namespace CalnoLix.Models.DTOs.GlobalStatistics;

public class TournamentAssistantDto
{
    public List<MainPlayerPairStatisticsDto> ParticipantsStatistics { get; set; } = new();
}
