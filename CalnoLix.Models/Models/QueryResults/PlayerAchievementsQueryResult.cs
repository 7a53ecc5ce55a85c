/*
 * Holds tournament achievements as a list that starts out empty.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class PlayerAchievementsQueryResult
{
    public List<TournamentAchievementDto> Achievements { get; set; } = new();
}
