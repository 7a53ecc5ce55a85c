namespace CalnoLix.WebUI.Components.PlayerStatistics.New;

/// <summary>
/// Tab identifier for the new player statistics drawer.
/// </summary>
public enum PlayerStatisticsTab
{
    /// <summary>
    /// GeneralInfo is the first member, so it is the default tab.
    /// </summary>
    GeneralInfo,
    TournamentsInfo,
    Games,
    PairStatistics,
    RoleStatistics,
    EloHistory,
    Appeals,
    PlayerAccounts
}
