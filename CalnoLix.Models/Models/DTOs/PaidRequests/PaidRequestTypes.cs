namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// What a paid request orders. The players group statistics request goes by three names: it is
/// created as PlayersGroupStatisticsRequest, listed as PlayerGroup and described as
/// LifetimePrivateRating.
/// </summary>
public enum PaidRequestTypes
{
    AssistFullTournament = 0,
    TournamentPromo = 1,
    LifetimePrivateRating = 2,
    PlayersGroupStatisticsRequest = LifetimePrivateRating,
    PlayerGroup = LifetimePrivateRating
}
