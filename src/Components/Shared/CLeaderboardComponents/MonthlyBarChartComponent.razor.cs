/*
 * Draws a date-based bar chart through JavaScript interop. After the first render, it turns the
 * data points and annotations into anonymous objects with yyyy-MM-dd date strings and makes sure
 * the chart script is loaded. It then asks MonthlyBarChartService.createChart to build the chart
 * in the element named by ChartId. The returned JS object reference is kept so that DisposeAsync
 * can release it. This code builds the chart only on the first render, so later parameter changes
 * do not redraw it.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.Shared.CLeaderboardComponents;

public partial class MonthlyBarChartComponent : ComponentBase, IAsyncDisposable
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; } = default!;

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    [Parameter] public string? ChartTitle { get; set; }
    [Parameter] public List<DateDataPoint> DataPoints { get; set; } = default!;
    [Parameter] public List<PointAnnotation> PointAnnotations { get; set; } = [];
    [Parameter] public string AspectRatio { get; set; } = "5/1";

    [Parameter] public string SeriesColor { get; set; } = default!;
    [Parameter] public string XAxisTitle { get; set; } = default!;
    [Parameter] public string YAxisTitle { get; set; } = default!;

    private const string GenerateIdGuidFormat = "D";
    /// <summary>
    /// A new GUID for each instance keeps element ids distinct when several charts share a page;
    /// format D gives the hyphenated 36-character form.
    /// </summary>
    private string ChartId { get; set; } = $"line-chart-{Guid.NewGuid().ToString(GenerateIdGuidFormat)}";

    /// <summary>
    /// An empty AspectRatio gives no style at all; the default "5/1" gives "aspect-ratio: 5/1;".
    /// </summary>
    private string ContainerStyle => string.IsNullOrEmpty(AspectRatio)
        ? string.Empty
        : $"aspect-ratio: {AspectRatio};";

    private IJSObjectReference? chartInstance;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The chart is built at most once: if the first render has no points or no series color,
        // nothing is drawn and later renders do not retry.
        if (!firstRender || DataPoints is null || DataPoints.Count == 0 || string.IsNullOrWhiteSpace(SeriesColor))
        {
            return;
        }

        var serializedDataPoints = DataPoints.Select(p => new
        {
            value = p.Value,
            date = p.Date.ToString("yyyy-MM-dd")
        }).ToArray();

        // A null annotation list is treated as empty, and unlike the line chart each annotation
        // also carries its Top3 flag.
        var serializedPointAnnotations = (PointAnnotations ?? []).Select(p => new
        {
            date = p.Date.ToString("yyyy-MM-dd"),
            text = p.Text,
            color = p.Color,
            value = p.Value,
            top3 = p.Top3
        }).ToArray();

        // The chart script has to be loaded before createChart is called, or the interop call has
        // no function to reach.
        await ClientScriptLoader.EnsureChartRuntimeAsync();

        // Arguments are positional and must follow the order the script expects; the fifth one is
        // passed as null.
        chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
            "MonthlyBarChartService.createChart",
            ChartId,
            serializedDataPoints,
            SeriesColor,
            ChartTitle,
            null,
            serializedPointAnnotations,
            XAxisTitle,
            YAxisTitle);
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance is not null)
        {
            // Errors during disposal are swallowed so that tearing down the component never
            // throws.
            try
            {
                await chartInstance.DisposeAsync();
            }
            catch
            {
            }
        }
    }
}
