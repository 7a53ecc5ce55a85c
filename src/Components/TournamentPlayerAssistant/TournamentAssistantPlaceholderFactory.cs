using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerAssistent;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models;

namespace CalnoLix.WebUI.Components.TournamentPlayerAssistant;

internal static class TournamentAssistantPlaceholderFactory
{
    /// <summary>
    /// Used as the name of every placeholder player, whatever name the input carried.
    /// </summary>
    private const string MissingPlayerName = "Missing Player";

    public static MainPlayerPairStatisticsDto CreatePair(MafiaPlayerInfoDto playerInfo)
    {
        return new MainPlayerPairStatisticsDto(
            PairCount: 0,
            Statistics: CreateStatistics(playerInfo),
            VsMainPlayerStatistics: null);
    }

    private static IndividualPlayerStatisticsDto CreateStatistics(MafiaPlayerInfoDto playerInfo)
    {
        // Built once so every section of the statistics shares the same player instance.
        var normalizedPlayer = CreatePlayerInfo(playerInfo);

        return new IndividualPlayerStatisticsDto
        {
            PlayerInfo = normalizedPlayer,
            TournamentsStatistics = new(),
            AllRoleStatistics = CreateRoleStatistics(normalizedPlayer),
            CitizenRoleStatistics = CreateRoleStatistics(normalizedPlayer, MafiaRolesEnum.Citizen),
            SheriffRoleStatistics = CreateRoleStatistics(normalizedPlayer, MafiaRolesEnum.Sheriff),
            MafiaRoleStatistics = CreateRoleStatistics(normalizedPlayer, MafiaRolesEnum.Mafia),
            DonRoleStatistics = CreateRoleStatistics(normalizedPlayer, MafiaRolesEnum.Don),
        };
    }

    /// <summary>
    /// Null input is tolerated here: ids become 0 and the organization becomes None.
    /// </summary>
    private static MafiaPlayerInfoDto CreatePlayerInfo(MafiaPlayerInfoDto? playerInfo)
    {
        return new MafiaPlayerInfoDto
        {
            PlayerId = playerInfo?.PlayerId ?? 0,
            IdInOrg = playerInfo?.IdInOrg ?? 0,
            Name = MissingPlayerName,
            Organization = playerInfo?.Organization ?? MafiaOrganizations.None,
        };
    }

    /// <summary>
    /// A null role marks the all-roles aggregate, as used for AllRoleStatistics.
    /// </summary>
    private static IndividualPlayerRoleStatisticsDto CreateRoleStatistics(
        MafiaPlayerInfoDto playerInfo,
        MafiaRolesEnum? role = null)
    {
        return new IndividualPlayerRoleStatisticsDto
        {
            Player = playerInfo,
            Role = role,
        };
    }
}
