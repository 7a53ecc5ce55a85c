/*
 * Renders a container div with a per-instance id plus an inline style block, then draws a
 * two-series radar chart into that div through a JavaScript chart service. OnParametersSet builds
 * a text signature of both players' stats and flags a redraw only when it changes.
 * OnAfterRenderAsync then runs InitializeChartAsync on the first render or when flagged. That
 * method resolves the two colors, disposes any earlier chart reference, makes sure the chart
 * script is loaded, and keeps the new JS object reference, which DisposeAsync releases. Setup
 * errors are written to the error console and not rethrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Extensions;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

public class DualSeriesRadarChartComponent : BaseViewComponent, IAsyncDisposable
{
    [Inject]
    private ICssResolverService CssResolverService { get; set; } = null!;

    [Inject]
    private IClientScriptLoader ClientScriptLoader { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    [Parameter]
    public required List<(string Name, string Tag, double Percentile)> Player1Stats { get; set; }

    [Parameter]
    public required List<(string Name, string Tag, double Percentile)> Player2Stats { get; set; }

    [Parameter]
    public required string Player1Name { get; set; }

    [Parameter]
    public required string Player2Name { get; set; }

    [Parameter]
    public string Player1Color { get; set; } = "var(--roles-compare-player1-accent-color)";

    [Parameter]
    public string Player2Color { get; set; } = "var(--roles-compare-player2-accent-color)";

    [Parameter]
    public string? ChartTitle { get; set; }

    [Parameter]
    public string TooltipValueFormat { get; set; } = "выше чем {0}% игроков.";

    [Parameter]
    public string NegativeTooltipValueFormat { get; set; } = "ниже чем {0}% игроков.";

    /// <summary>
    /// A new Guid per instance keeps the element id unique, so several charts on one page each find
    /// their own div.
    /// </summary>
    private string ChartId { get; set; } = $"dual-radar-chart-{Guid.NewGuid()}";
    private const string DefaultPlayer1AccentColor = "#a855f7";
    private const string DefaultPlayer2AccentColor = "#38bdf8";
    private string DesktopChartClass => "radar-chart-scale";

    /// <summary>
    /// Below the Md breakpoint, charts with fewer than 9 axes get the shift-and-scale class. For
    /// example, 6 stats give "radar-chart radar-chart-shift-and-scale", while 9 stats give
    /// "radar-chart " with no transform.
    /// </summary>
    private string MobileChartClass => Player1Stats.Count >= 9 ? string.Empty : "radar-chart-shift-and-scale";

    private const string ChartStyles = """
<style>
    .radar-chart-container {
        position: relative;
        width: 100%;
        display: flex;
        flex-direction: column;
        align-items: center;
    }
    .radar-chart {
        width: 100% !important;
        aspect-ratio: 1/1;
    }
    .radar-chart-scale {
        transform: scale(1.05);
    }
    .radar-chart-shift-and-scale {
        transform: translate(8px, -20px) scale(1.05);
    }
    .apexcharts-svg {
        overflow: visible;
    }
    .radar-legend {
        display: flex;
        gap: 1.5rem;
        margin-top: 0.5rem;
    }
    .legend-item {
        display: flex;
        align-items: center;
        gap: 0.4rem;
        font-size: 0.875rem;
        color: rgba(255, 255, 255, 0.8);
    }
    .legend-dot {
        width: 12px;
        height: 12px;
        border-radius: 50%;
    }
</style>
""";

    /// <summary>
    /// Set by OnParametersSet when the data signature changes, and cleared at the start of
    /// InitializeChartAsync.
    /// </summary>
    private bool shouldReinitializeChart;
    /// <summary>
    /// Starts as null, so the first OnParametersSet always differs from it and flags a redraw.
    /// </summary>
    private string? chartDataSignature;
    private IJSObjectReference? chartInstance;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Md and wider use the plain scale class; narrower screens use the count-dependent mobile
        // class.
        var chartClass = CurrentBreakpoint >= MudBlazor.Breakpoint.Md ? DesktopChartClass : MobileChartClass;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "radar-chart-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "id", ChartId);
        builder.AddAttribute(4, "class", "radar-chart " + chartClass);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(5, "\n\n");
        builder.AddMarkupContent(6, ChartStyles);
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // Comparing signatures stops a parent re-render with equal data from rebuilding the chart.
        var nextSignature = BuildChartDataSignature();
        if (nextSignature == chartDataSignature)
        {
            return;
        }

        chartDataSignature = nextSignature;
        shouldReinitializeChart = true;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The chart is built after rendering because the script looks up the div by id, and the
        // div only exists once it has been rendered.
        if (firstRender || shouldReinitializeChart)
        {
            await InitializeChartAsync();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // The flag is cleared before any await, so a parameter change that arrives during the
            // awaits can set it again and cause another pass.
            shouldReinitializeChart = false;

            // If either list is empty, any existing chart is removed and nothing is drawn.
            if (Player1Stats.Count == 0 || Player2Stats.Count == 0)
            {
                if (chartInstance != null)
                {
                    try
                    {
                        await chartInstance.DisposeAsync();
                    }
                    catch (Exception)
                    {
                    }
                    chartInstance = null;
                }
                return;
            }

            var categories = Player1Stats.Select(v => v.Tag).ToArray();
            var longCategories = Player1Stats.Select(v => v.Name).ToArray();

            // The hex constant is passed as the fallback for when the CSS value cannot be
            // resolved.
            var resolvedPlayer1Color = await CssResolverService.ResolveColor(Player1Color, DefaultPlayer1AccentColor);
            var resolvedPlayer2Color = await CssResolverService.ResolveColor(Player2Color, DefaultPlayer2AccentColor);

            var resolvedSeriesColors = new[] { resolvedPlayer1Color, resolvedPlayer2Color };

            // Split player stats into two separate series
            var seriesData = new[]
            {
                new { name = Player1Name, data = Player1Stats.Select(v => v.Percentile).ToArray() },
                new { name = Player2Name, data = Player2Stats.Select(v => v.Percentile).ToArray() }
            };

            var theme = new
            {
                labelColor = "#ffffff",
                textColor = "#ffffff",
                tooltipTitleColor = "#ffffff",
                tooltipValueColor = "#ffffff"
            };

            // Xl and wider use the large layout, and below Md uses the mobile layout. Md and Lg
            // set neither flag.
            var largeLayout = CurrentBreakpoint >= MudBlazor.Breakpoint.Xl;
            var mobileLayout = CurrentBreakpoint < MudBlazor.Breakpoint.Md;

            // Dispose old chart before creating new one
            if (chartInstance != null)
            {
                // The old reference is released before a new chart is created on the same element.
                // Disposal errors are swallowed so the rebuild still goes ahead.
                try
                {
                    await chartInstance.DisposeAsync();
                }
                catch (Exception)
                {
                    // Ignore disposal errors
                }
                chartInstance = null;
            }

            // The script must be loaded before RadarChartService.createChart is invoked.
            await ClientScriptLoader.EnsureChartRuntimeAsync();

            // Custom radar chart with dual series - returns IJSObjectReference
            chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "RadarChartService.createChart",
                ChartId,
                seriesData,
                categories,
                longCategories,
                TooltipValueFormat,
                NegativeTooltipValueFormat,
                theme,
                ChartTitle,
                resolvedSeriesColors,
                null,
                largeLayout,
                mobileLayout
            );
        }
        catch (Exception ex)
        {
            // Only the message is logged; the chart area stays empty.
            Console.Error.WriteLine($"Error initializing dual radar chart: {ex.Message}");
            // Don't throw - allow page to continue loading
        }
    }

    /// <summary>
    /// Only tags and percentiles go into the signature. Changes to names, colors, title or
    /// breakpoint alone therefore do not trigger a redraw.
    /// </summary>
    private string BuildChartDataSignature()
    {
        if (Player1Stats.Count == 0 || Player2Stats.Count == 0)
        {
            return "empty";
        }

        // Rounding to four decimals hides tiny differences. For example, 87.12341 and 87.123449
        // both become "87.1234", so they do not cause a redraw.
        var player1Signature = string.Join(";", Player1Stats.Select(v => $"{v.Tag}:{Math.Round(v.Percentile, 4):F4}"));
        var player2Signature = string.Join(";", Player2Stats.Select(v => $"{v.Tag}:{Math.Round(v.Percentile, 4):F4}"));

        // The "||" separator keeps player1's entries apart from player2's in the combined key.
        return player1Signature + "||" + player2Signature;
    }

    public async ValueTask DisposeAsync()
    {
        // Errors from releasing the chart reference are ignored, so disposing the component never
        // throws for this reason.
        if (chartInstance != null)
        {
            try
            {
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
                // Ignore disposal errors
            }
        }
    }
}
