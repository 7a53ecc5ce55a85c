/*
 * Renders a radar chart with a single series built from a list of name, category and value tuples.
 * The container's CSS class depends on the current breakpoint from the base class. At Md and above
 * it uses a scaled layout; below Md it uses a shifted and scaled layout unless there are nine or
 * more stats. After the first render, the tuples are split into short categories, long names and
 * one data series, which a single createChart call sends to a browser-side script along with
 * tooltip formats, colors and two layout flags. The returned reference is released on disposal.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Shared;

public class SingleSeriesRadarChartComponent : BaseViewComponent, IAsyncDisposable
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Marked required, so callers must set it. The category, name and value arrays are read from
    /// it in the same order, so index i of each array sent comes from the same tuple.
    /// </summary>
    [Parameter] public required List<(string name, string category, double value)> StatsToDisplay { get; set; }
    [Parameter] public string SeriesColor { get; set; } = "#594AE2";
    [Parameter] public string? ChartTitle { get; set; }
    /// <summary>
    /// Passed to the script as is, including when null.
    /// </summary>
    [Parameter] public string[]? LabelColors { get; set; }
    [Parameter] public string TooltipValueFormat { get; set; } = "";
    [Parameter] public string NegativeTooltipValueFormat { get; set; } = "";

    private string ChartId { get; set; } = $"radar-chart-{Guid.NewGuid()}";
    private IJSObjectReference chartInstance;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "radar-chart-container");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "id", ChartId);
        // Re-evaluated on every render, so a breakpoint change can switch the class without
        // recreating the chart.
        __builder.AddAttribute(4, "class", "radar-chart " + (CurrentBreakpoint >= Breakpoint.Md ? DesktopChartClass : MobileChartClass));
        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(5, "\n\n");

        // The last rule targets svg elements created inside the chart div, not markup this
        // component renders itself.
        __builder.AddMarkupContent(6,
            "<style>\n    .radar-chart-container {\n        position: relative;\n        width: 100%;\n        height: 100%;\n        display: block;\n        aspect-ratio: 1/1;\n    }\n    .radar-chart {\n        position: absolute;\n        top: 0;\n        left: 0;\n        right: 0;\n        bottom: 0;\n        width: 100% !important;\n        height: 100% !important;\n    }\n    .radar-chart-scale {\n        transform: scale(1.1);\n    }\n    .radar-chart-shift-and-scale {\n        transform: translate(8px, -30px) scale(1.1);\n    }\n    .apexcharts-svg{\n        overflow: visible;\n    }\n</style>");
    }

    private string DesktopChartClass => "radar-chart-scale";

    /// <summary>
    /// With nine or more stats no extra class is added on small screens; with eight, the
    /// shift-and-scale class is used.
    /// </summary>
    private string MobileChartClass => StatsToDisplay.Count >= 9 ? string.Empty : "radar-chart-shift-and-scale";

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Created once the ChartId div exists, after the first render.
            await InitializeChartAsync();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // Extract categories and values from the data
            var categories = StatsToDisplay.Select(v => v.category).ToArray();
            // The long names are sent alongside the short categories, one per tuple and in the
            // same order.
            var longCategories = StatsToDisplay.Select(v => v.name).ToArray();
            // Wrapped as a one-element series array named Stats, which holds every value in tuple
            // order.
            var seriesData = new[]
            {
                new { Name = "Stats", Data = StatsToDisplay.Select(v => v.value).ToArray() }
            };

            // Create theme object
            var theme = new
            {
                Bg = "#ffffff",
                Border = "#ffffff",
                Tooltip = "#ffffff",
                Text = "#ffffff",
            };

            // largeLayout is true at Xl and above and mobileLayout below Md, so at Md or Lg both
            // are false. Both are computed once, so a later breakpoint change does not reach the
            // script.
            var largeLayout = CurrentBreakpoint >= Breakpoint.Xl;
            var mobileLayout = CurrentBreakpoint < Breakpoint.Md;
            // Awaited before the interop call, so loading completes before createChart is invoked.
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            // Create chart using our native JS service
            var instance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "RadarChartService.createChart",
                ChartId,
                seriesData,
                categories,
                longCategories,
                TooltipValueFormat,
                NegativeTooltipValueFormat,
                theme,
                ChartTitle,
                new[] { SeriesColor },
                LabelColors,
                largeLayout,
                mobileLayout
            );

            // Set only when createChart succeeds, so DisposeAsync skips release after a failure.
            chartInstance = instance;
        }
        catch (Exception ex)
        {
            // The failure is logged and swallowed, and the chart div stays empty.
            Console.Error.WriteLine($"Error initializing radar chart: {ex.Message}");
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance != null)
        {
            try
            {
                // Release errors are discarded.
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
