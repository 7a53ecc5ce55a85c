/*
 * A dialog that shows a player's role statistics. It turns the Lx counts into two percentages of
 * CountOfFirstBlood: Lx of two or more, and Lx of zero. It also fetches a theme colour for the bar
 * once, when the component starts.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.Shared;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class LxStatisticsDialog : BaseViewComponent
{
    [Inject]
    private ICssResolverService CssResolverService { get; set; } = null!;

    [Parameter]
    public required IndividualPlayerRoleStatisticsDto Statistics { get; set; }

    private string? lxBarColor;

    /// <summary>
    /// These settings make the dialog close only through its close button or the Escape key,
    /// because clicking the backdrop does nothing.
    /// </summary>
    private readonly DialogOptions dialogOptions = new()
    {
        FullWidth = true,
        CloseButton = true,
        CloseOnEscapeKey = true,
        Position = DialogPosition.Center,
        MaxWidth = MaxWidth.Large,
        NoHeader = false,
        BackdropClick = false
    };

    private double LxTwoPlusRate =>
        CalculateLxRate(lx => lx >= 2);

    private double LxZeroRate =>
        CalculateLxRate(lx => lx == 0);

    /// <summary>
    /// F2 formats with two decimals, so 37.5 is shown as "37.50%".
    /// </summary>
    private string LxTwoPlusRateText =>
        $"{LxTwoPlusRate:F2}%";

    private string LxZeroRateText =>
        $"{LxZeroRate:F2}%";

    [CascadingParameter]
    private MudBlazor.IMudDialogInstance MudDialog { get; set; } = null!;

    private void CloseDialog() => MudDialog?.Close();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Until this await finishes, lxBarColor stays null.
        lxBarColor = await CssResolverService.ResolveMudColor(MudBlazor.Color.Warning);
    }

    /// <summary>
    /// Sums Count over the LxCounts entries whose Lx passes the predicate, then divides by
    /// CountOfFirstBlood. For example, matching counts of 3 and 1 with CountOfFirstBlood 8 give
    /// 100*4/8 = 50.
    /// </summary>
    private double CalculateLxRate(Func<int, bool> predicate)
    {
        // With no first bloods the rate is 0 instead of a division by zero.
        if (Statistics.CountOfFirstBlood == 0)
        {
            return 0;
        }

        var matchedCount = Statistics.LxCounts
            .Where(v => predicate(v.Lx))
            .Sum(v => v.Count);

        return 100d * matchedCount / Statistics.CountOfFirstBlood;
    }
}
