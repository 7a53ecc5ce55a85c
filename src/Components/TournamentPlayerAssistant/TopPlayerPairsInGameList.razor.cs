/*
 * Code-behind for a Blazor view that receives ranked player pairs, each paired with an int, plus
 * optional selector functions, global statistics and a string parameter. It also computes two
 * display values. One is a per-row green background that fades toward white by position in the
 * list. The other is an item width chosen from the current breakpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPlayerAssistant;

public partial class TopPlayerPairsInGameList : BaseViewComponent
{
    [Parameter]
    public IEnumerable<(SmallPlayersComparisonResultDto, int)> Pairs { get; set; } = default!;

    [Parameter]
    public Func<SmallPlayersComparisonResultDto, double>? DoubleValueSelector { get; set; }

    [Parameter]
    public Func<SmallPlayersComparisonResultDto, string>? FirstRowTextSelector { get; set; }

    [Parameter]
    public Func<SmallPlayersComparisonResultDto, string>? SecondRowTextSelector { get; set; }

    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? GlobalStatistics { get; set; }

    private string GetBackgroundColorStyle(int index)
    {
        var lastIndex = Pairs.Count() - 1;
        // A single pair gives lastIndex 0, so the ratio falls back to 0 instead of dividing by
        // zero.
        var ratio = lastIndex > 0 ? (double)index / lastIndex : 0d;
        var hue = 120d;
        // With 5 pairs, index 0 gives saturation 100% and lightness 60%, and index 4 gives
        // saturation 0% and lightness 100%, which is white.
        var saturation = 100d * (1d - ratio);
        var lightness = 60d + 40d * ratio;
        return $"background-color: hsl({hue}, {saturation}%, {lightness}%);";
    }

    private string GetWidth()
    {
        // Narrower breakpoints get wider items. Any breakpoint not listed falls through to 100%.
        return CurrentBreakpoint switch
        {
            Breakpoint.Xs => "50%",
            Breakpoint.Sm => "50%",
            Breakpoint.Md => "20%",
            Breakpoint.Lg => "10%",
            Breakpoint.Xl => "10%",
            Breakpoint.Xxl => "10%",
            _ => "100%",
        };
    }

    [Parameter]
    public string StringParameter { get; set; } = string.Empty;
}
