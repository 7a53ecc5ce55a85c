/*
 * Draws a date-based line chart through JavaScript interop. On the first render it turns the data
 * points and annotations into anonymous objects with yyyy-MM-dd dates and makes sure the chart
 * script is loaded. It then calls MonthlyLineChartService.createChart with the series name and
 * color, the titles and the annotations. The returned JS reference is kept until DisposeAsync
 * releases it. Later renders do not rebuild the chart.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.Shared.CLeaderboardComponents;

public partial class MonthlyLineChartComponent : ComponentBase, IAsyncDisposable
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; } = default!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    [Parameter] public string? ChartTitle { get; set; }
    [Parameter] public List<DateDataPoint>? DataPoints { get; set; }
    [Parameter] public string? SeriesName { get; set; }
    [Parameter] public string? SeriesColor { get; set; }
    [Parameter] public string AspectRatio { get; set; } = "2/1";
    [Parameter] public List<PointAnnotation> PointAnnotations { get; set; } = new();
    [Parameter] public string? XAxisTitle { get; set; }
    [Parameter] public string? YAxisTitle { get; set; }

    private const string GenerateIdGuidFormat = "D";
    private string ChartId { get; set; } = $"line-chart-{Guid.NewGuid().ToString(GenerateIdGuidFormat)}";
    
    private IJSObjectReference? chartInstance;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Unlike the bar chart, there is no check for empty data or a missing color here, so the
        // chart is created even when the list is empty.
        if (firstRender)
        {
            // Precondition: DataPoints must be set before the first render, because the
            // null-forgiving operator does not guard against null.
            var serializedDataPoints = DataPoints!.Select(p => new
            {
                value = p.Value,
                date = p.Date.ToString("yyyy-MM-dd")
            }).ToArray();

            // These annotations carry no Top3 flag, unlike the bar chart's.
            var serializedPointAnnotations = PointAnnotations.Select(p => new
            {
                date = p.Date.ToString("yyyy-MM-dd"),
                text = p.Text,
                color = p.Color,
                value = p.Value
            }).ToArray();

            await ClientScriptLoader.EnsureChartRuntimeAsync();

            // The series name comes third and the color fourth, and a null fills the sixth slot;
            // the order must match the script's signature.
            chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "MonthlyLineChartService.createChart",
                ChartId,
                serializedDataPoints,
                SeriesName,
                SeriesColor,
                ChartTitle,
                null,
                serializedPointAnnotations,
                XAxisTitle,
                YAxisTitle);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance is not null)
        {
            try
            {
                await chartInstance.DisposeAsync();
            }
            catch
            {
                // Игнорируем ошибки при Dispose
            }
        }
    }
}
