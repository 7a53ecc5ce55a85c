/*
 * Holds a tournament's achievements, with the list starting out empty.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectTournamentAchievementsQueryResult
{
    public List<TournamentAchievementDto> Achievements { get; set; } = new();
}
