using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// A player's statistics for all roles and each role. While the result is pending, the roles not
/// counted yet are null.
/// </summary>
public class GetIndividualPlayerFullRolesStatisticsQueryResult : PendingQueryResult
{
    public IndividualPlayerRoleStatisticsDto? AllRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? CitizenRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? SheriffRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? MafiaRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? DonRoleStatistics { get; set; }
}
