/*
 * Displays a single numeric statistic of any value type that is convertible, comparable and
 * equatable. Alongside the value it accepts formatting options, an optional icon and colour,
 * optional global top values keyed by enum, and optional sample-size figures. The component fills
 * in a default CSS class from the Accent flag when the parent gives none.
 */
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.Models.DTOs.GlobalStatistics;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public partial class PlayerStatComparisonComponent<TNumber>
    where TNumber : struct, IConvertible, IComparable, IComparable<TNumber>, IEquatable<TNumber>
{
    /// <summary>
    /// Blazor sets this through dependency injection before the lifecycle methods run, so the null!
    /// initialiser only silences the nullability warning.
    /// </summary>
    [Inject] private IColorResolver ColorResolver { get; set; } = null!;

    [Parameter] public string Icon { get; set; }

    [Parameter] public MafiaIcon? MafiaIcon { get; set; }

    [Parameter] public MafiaColor? MafiaColor { get; set; }

    [Parameter] public string Class { get; set; } = string.Empty;

    [Parameter] public bool ShowProgressLine { get; set; } = true;

    [Parameter] public TNumber Value { get; set; }

    [Parameter] public string Suffix { get; set; } = string.Empty;

    [Parameter] public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Without a selector from the parent this stays null.
    /// </summary>
    [Parameter] public Func<TNumber, string> DisplayValueSelector { get; set; } = null!;

    [Parameter] public Dictionary<GlobalStatisticsTopEnum, TNumber>? GlobalStats { get; set; }

    [Parameter] public bool ShowTopTooltip { get; set; } = true;
    
    [Parameter] public int? SampleSize { get; set; }
    
    [Parameter] public int? MinReliableSampleSize { get; set; }
    
    [Parameter] public bool Accent { get; set; }
    
    [Parameter] public RenderFragment? MenuContent { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // A class passed by the parent is kept as given; only a null or empty value is replaced.
        // Once set here, it stays for later renders unless the parent passes Class, so changing
        // Accent alone does not pick a new default.
        if (string.IsNullOrEmpty(Class))
        {
            Class = Accent ? "mafia-card-light mafia-card-large p-2" : "mafia-paper-light mafia-card-small p-2";
        }
    }
}
