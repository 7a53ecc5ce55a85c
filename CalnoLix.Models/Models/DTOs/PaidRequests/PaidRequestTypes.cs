namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// What a paid request orders.
/// </summary>
public enum PaidRequestTypes
{
    AssistFullTournament = 0,
    TournamentPromo = 1,
    LifetimePrivateRating = 2,
    PlayersGroupStatisticsRequest = 3,
    PlayerGroup = PlayersGroupStatisticsRequest
}
