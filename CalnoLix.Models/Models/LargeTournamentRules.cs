using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models;

/// <summary>
/// Which tournaments count as large: those with at least 30 participants. Places and
/// achievements at smaller events are shown only when the "all tournaments" view is chosen.
/// </summary>
public static class LargeTournamentRules
{
    public const int MinParticipantsCount = 30;

    public static bool IsLargeTournament(PlayerTournamentStatisticsDto statistics)
        => statistics.PlayersCount >= MinParticipantsCount;

    /// <summary>
    /// Uses the tournament's member count, or the player count of the player's place row when the
    /// tournament has none.
    /// </summary>
    public static bool IsLargeTournament(TournamentAchievementDto achievement)
    {
        var participants = achievement.Tournament?.MembersCount ?? achievement.TournamentPlace?.PlayersCount ?? 0;
        return participants >= MinParticipantsCount;
    }
}
