/*
 * Shows a player's Elo rating history as an area chart drawn by the JavaScript
 * EloAreaChartService, or a NoDataComponent when DataPoints is empty. The chart is built once,
 * after the first render, from the parameter values current at that moment. Each data point that
 * has a tournament date becomes an anonymous object carrying the rating after the tournament, a
 * timestamp string, the tournament name, the place, the Elo change and a rank id.
 * RankingHelper.GetRankId computes the rank id from that rating and GlobalStats. Failures while
 * building are written to standard error and swallowed, and disposal only releases the JS object
 * reference.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Shared
{
    // Blazor component for displaying Elo rating history area chart
    public class EloAreaChartComponent : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private IClientScriptLoader ClientScriptLoader { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        // Data points for the chart
        [Parameter]
        public List<EloRatingByTournamentDto> DataPoints { get; set; } = new List<EloRatingByTournamentDto>();

        // Chart title (optional)
        [Parameter]
        public string? ChartTitle { get; set; }

        // X-axis title (optional)
        [Parameter]
        public string? XAxisTitle { get; set; }

        // Y-axis title (optional)
        [Parameter]
        public string? YAxisTitle { get; set; }

        // Global statistics for rank calculation
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> GlobalStats { get; set; } = new Dictionary<GlobalStatisticsTopEnum, double>();

        // Unique ID for the canvas element
        private string ChartId { get; set; } = $"elo-area-chart-{Guid.NewGuid()}";

        // Aspect ratio of the chart container (can be overridden)
        [Parameter]
        public string? AspectRatio { get; set; } = "7/2";

        /// <summary>
        /// Null until createChart succeeds; stays null when there is no data or creation throws.
        /// </summary>
        private IJSObjectReference? chartInstance;

        // Container style with aspect-ratio
        private string ContainerStyle
        {
            // A null or empty AspectRatio yields an empty style, leaving the container's size to
            // CSS; the default "7/2" yields "aspect-ratio: 7/2;".
            get
            {
                if (!string.IsNullOrEmpty(AspectRatio))
                {
                    return $"aspect-ratio: {AspectRatio};";
                }
                return string.Empty;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // When DataPoints is empty, the element with ChartId is never rendered, which matches
            // the early return in InitializeChartAsync.
            if (DataPoints.Any())
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "elo-area-chart-container");
                builder.AddAttribute(3, "style", ContainerStyle);
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "id", ChartId);
                builder.AddAttribute(6, "class", "elo-area-chart");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Sequence number 7 keeps this branch's frame distinct from the chart branch's
                // frames 1 to 6.
                builder.OpenComponent<NoDataComponent>(7);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Only the first render creates the chart; later renders leave the existing chart as
            // it is.
            if (firstRender)
            {
                await InitializeChartAsync();
            }
        }

        private async Task InitializeChartAsync()
        {
            try
            {
                // Mirrors the render branch, because without data there is no host element to draw
                // into.
                if (DataPoints.Count == 0)
                {
                    return;
                }

                // Points whose tournament has no date are dropped, so JS can receive an empty
                // array even though the host div was rendered. The rank id is worked out here, so
                // the JS side never needs GlobalStats.
                var serializedDataPoints = DataPoints
                    .Where(p => p.Tournament.Date.HasValue)
                    .Select(p => new
                    {
                        rating = p.EloAfter,
                        date = p.Tournament.Date!.Value.ToString("yyyy-MM-ddTHH:mm:ss"),
                        tournamentName = p.Tournament.Name,
                        place = p.Place,
                        eloDiff = p.EloDiff,
                        rankId = RankingHelper.GetRankId(p.EloAfter, GlobalStats)
                    })
                    .ToArray();

                // The chart runtime must be loaded before createChart is called, and the arguments
                // go in the order that function expects.
                await ClientScriptLoader.EnsureChartRuntimeAsync();

                // Create chart using JavaScript service
                chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                    "EloAreaChartService.createChart",
                    ChartId,
                    serializedDataPoints,
                    ChartTitle,
                    XAxisTitle,
                    YAxisTitle
                );
            }
            catch (Exception ex)
            {
                // Any exception, whether from loading the runtime, mapping the points or the JS
                // call, leaves chartInstance null and the container empty rather than failing the
                // render.
                Console.Error.WriteLine($"Error initializing Elo area chart: {ex.Message}");
                // Log error but don't crash
            }
        }

        /// <summary>
        /// Only the JS object reference is released here; no destroy method is invoked on the
        /// chart.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (chartInstance != null)
            {
                // Errors while disposing are ignored so that component teardown always completes.
                try
                {
                    await chartInstance.DisposeAsync();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
