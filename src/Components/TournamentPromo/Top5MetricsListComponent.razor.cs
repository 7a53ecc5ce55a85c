/*
 * Holds a player's top-five metric inputs as parameters, shows or hides a dialog through a flag
 * set by Open and Close, and picks the word form to put after a point count.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo;

public partial class Top5MetricsListComponent : ComponentBase
{
    [Parameter]
    public MafiaPlayerInfoDto PlayerInfo { get; set; }
    [Parameter]
    public Top5MetricsList Top5MetricsList { get; set; }
    [Parameter]
    public IndividualPlayerStatisticsDto PlayerStatistics { get; set; }
    [Parameter]
    public bool AllTimeMetrics { get; set; }

    private bool lxDialogVisible;
    /// <summary>
    /// Escape closes the dialog, but a backdrop click does not.
    /// </summary>
    public readonly DialogOptions DialogOptions = new()
    {
        FullWidth = true,
        CloseOnEscapeKey = true,
        Position = DialogPosition.Center,
        MaxWidth = MaxWidth.Medium,
        NoHeader = false,
        BackdropClick = false
    };

    #region function methods

    private void Open()
    {
        lxDialogVisible = true;
    }

    private void Close()
    {
        lxDialogVisible = false;
    }

    private string GetMetricPointsWord(int count)
    {
        // Example: 111 gives 11, so "пунктам"; 21 gives 21, then its last digit 1 gives "пункту".
        // Negative counts never give "пункту", because % keeps the sign.
        int lastTwoDigits = count % 100;
        if (lastTwoDigits >= 11 && lastTwoDigits <= 14)
            return "пунктам";

        int lastDigit = count % 10;

        return lastDigit == 1 ? "пункту" : "пунктам";
    }

    #endregion
}
