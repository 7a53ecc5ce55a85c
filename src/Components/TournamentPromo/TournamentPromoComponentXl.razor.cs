/*
 * Tracks the selected group-statistics tab as one integer index and tests it against six fixed tab
 * indices, 0 to 5.
 */
namespace CalnoLix.WebUI.Components.TournamentPromo;

public partial class TournamentPromoComponentXl
{
    private const int TournamentsGroupStatisticsTabIndex = 0;
    private const int AllRolesGroupStatisticsTabIndex = 1;
    private const int CitizenGroupStatisticsTabIndex = 2;
    private const int SheriffGroupStatisticsTabIndex = 3;
    private const int MafiaGroupStatisticsTabIndex = 4;
    private const int DonGroupStatisticsTabIndex = 5;

    /// <summary>
    /// Starts at 0, so the tournaments tab is active until another index is set.
    /// </summary>
    private int GroupStatisticsActivePanelIndex { get; set; }

    /// <summary>
    /// Only one tab reads as active at a time, because the tab indices are distinct.
    /// </summary>
    private bool IsGroupStatisticsTabActive(int tabIndex) => GroupStatisticsActivePanelIndex == tabIndex;
}
