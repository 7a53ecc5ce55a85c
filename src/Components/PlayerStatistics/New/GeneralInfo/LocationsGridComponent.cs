/*
 * Code-behind for a Blazor grid that shows win statistics per location. The parent passes in the
 * rows, the title and a two-way bound "large tournaments only" flag. The nested class pools
 * per-role won and total counts into one overall win rate.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public partial class LocationsGridComponent
{
    [Parameter, EditorRequired] public required string Title { get; set; }
    [Parameter, EditorRequired] public required string LocationName { get; set; }
    [Parameter, EditorRequired] public required List<LocationStats> Locations { get; set; }
    [Parameter, EditorRequired] public required bool LargeTournamentsOnly { get; set; }
    [Parameter, EditorRequired] public required EventCallback<bool> LargeTournamentsOnlyChanged { get; set; }
    [Parameter] public required GlobalStatisticsDto GlobalStatistics { get; set; }

    /// <summary>
    /// Only forwards the new value to the parent. The parent must update its bound value for the
    /// flag to change here.
    /// </summary>
    private async Task OnLargeTournamentsOnlyChanged(bool value)
    {
        await LargeTournamentsOnlyChanged.InvokeAsync(value);
    }

    /// <summary>
    /// "P1" scales a fraction to a percent with one decimal, so 0.4567 becomes about "45.7%"; the
    /// symbol placement depends on the culture.
    /// </summary>
    private string FormatWinRate(double rate) => rate.ToString("P1");
    
    public class LocationStats
    {
        public string Name { get; set; }
        public int TournamentsCount { get; set; }
        
        /// <summary>
        /// These rates are set by the caller and are not derived from the counts below.
        /// </summary>
        public double CitizenWinRate { get; set; }
        public double SheriffWinRate { get; set; }
        public double MafiaWinRate { get; set; }
        public double DonWinRate { get; set; }
        public double AllRolesWinRate {
            get
            {
                // A zero total returns 0 instead of dividing by zero.
                if (AllRolesTotal <= 0)
                {
                    return 0;
                }
                // This pools counts rather than averaging role rates. For example, 3/4 citizen
                // plus 1/6 mafia gives 4/10 = 0.4. The 1.0 factor avoids integer division, which
                // would truncate to 0.
                return 1.0 * AllRolesWon / AllRolesTotal;
            }
        }
        
        public int CitizenWon { get; set; }
        public int CitizenTotal { get; set; }
        public int SheriffWon { get; set; }
        public int SheriffTotal { get; set; }
        public int MafiaWon { get; set; }
        public int MafiaTotal { get; set; }
        public int DonWon { get; set; }
        public int DonTotal { get; set; }
        
        public int AllRolesWon  => CitizenWon + SheriffWon + MafiaWon + DonWon;
        public int AllRolesTotal => CitizenTotal + SheriffTotal + MafiaTotal + DonTotal;
    }
}
