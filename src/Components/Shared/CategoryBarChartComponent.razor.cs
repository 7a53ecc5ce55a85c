/*
 * Draws a bar chart of per-category values by rendering an empty host div with a per-instance id
 * and handing the drawing to the JavaScript CategoryBarChartService. OnParametersSet builds a text
 * signature of every input and sets a rebuild flag only when that signature changes.
 * OnAfterRenderAsync rebuilds after the first render or when the flag is set, because the host div
 * must already be in the DOM before JS can draw into it. A rebuild destroys and disposes the
 * previous JS chart reference, ensures the chart runtime is loaded, then creates a new chart;
 * disposing the component does the same teardown.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Globalization;

namespace CalnoLix.WebUI.Components.Shared
{
    public class CategoryBarChartComponent : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private IClientScriptLoader ClientScriptLoader { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        [Parameter]
        public required string[] Categories { get; set; }

        [Parameter]
        public required double[] Values { get; set; }

        [Parameter]
        public string? ChartTitle { get; set; }

        [Parameter]
        public string? XAxisTitle { get; set; }

        [Parameter]
        public string? YAxisTitle { get; set; }

        [Parameter]
        public string? SeriesColor { get; set; }

        [Parameter]
        public CategoryBarDataLabelMode DataLabelMode { get; set; }

        [Parameter]
        public double? TotalValue { get; set; }

        [Parameter]
        public bool ShowYAxisLabels { get; set; }

        [Parameter]
        public bool CenterTitle { get; set; } = false;

        /// <summary>
        /// The Guid suffix keeps the element id distinct when several of these charts share a page,
        /// since the JS side finds its host element by this id.
        /// </summary>
        private readonly string ChartId = $"category-bar-chart-{Guid.NewGuid()}";
        /// <summary>
        /// Handle to the JS chart object, null whenever no chart is currently drawn.
        /// </summary>
        private IJSObjectReference? chartInstance;
        private bool shouldReinitializeChart;
        /// <summary>
        /// Starts null, so the first OnParametersSet always sees a different signature and sets the
        /// rebuild flag.
        /// </summary>
        private string? chartDataSignature;

        /// <summary>
        /// Blazor renders no children into the inner div; its contents come entirely from the JS
        /// chart created for ChartId.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "category-bar-chart-root");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", ChartId);
            builder.AddAttribute(4, "class", "category-bar-chart-canvas");
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Comparing a text signature rather than array references means a parent passing new
            // arrays with equal contents causes no rebuild, while in-place edits to the same
            // arrays are still picked up.
            var newSignature = BuildChartDataSignature();
            if (newSignature != chartDataSignature)
            {
                chartDataSignature = newSignature;
                shouldReinitializeChart = true;
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender || shouldReinitializeChart)
            {
                await InitializeChartAsync();
            }
        }

        private async Task InitializeChartAsync()
        {
            // The flag is cleared before any await, so a render that happens while this rebuild is
            // still awaiting does not start a second rebuild for the same change.
            shouldReinitializeChart = false;

            // Empty or mismatched arrays remove any existing chart instead of drawing a partial
            // one; for example, 3 categories with 2 values leaves the host div empty.
            if (Categories.Length == 0 || Values.Length == 0 || Categories.Length != Values.Length)
            {
                await DestroyChartAsync();
                return;
            }

            // The old chart is torn down first, so only one JS chart object is tied to ChartId at
            // a time.
            await DestroyChartAsync();
            await ClientScriptLoader.EnsureChartRuntimeAsync();

            // Arguments are positional, so their order must match the parameters of createChart;
            // DataLabelMode is sent as its enum member name.
            chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "CategoryBarChartService.createChart",
                ChartId,
                Categories,
                Values,
                SeriesColor,
                ChartTitle,
                DataLabelMode.ToString(),
                TotalValue,
                XAxisTitle,
                YAxisTitle,
                ShowYAxisLabels,
                CenterTitle
            );
        }

        /// <summary>
        /// Destroy and dispose are caught separately, so a failing destroy call still lets dispose
        /// be attempted, and the reference is cleared in every case.
        /// </summary>
        private async Task DestroyChartAsync()
        {
            if (chartInstance == null)
            {
                return;
            }

            try
            {
                await chartInstance.InvokeVoidAsync("destroy");
            }
            catch (Exception)
            {
            }

            try
            {
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
            }

            chartInstance = null;
        }

        private string BuildChartDataSignature()
        {
            var serializedCategories = string.Join("|", Categories);
            // F4 with the invariant culture makes the signature independent of the current culture
            // and ignores differences below four decimals; for example, 1.23451 and 1.23454 both
            // become "1.2345", so that change does not trigger a rebuild.
            var serializedValues = string.Join("|", Values.Select(v => v.ToString("F4", CultureInfo.InvariantCulture)));

            return $"{serializedCategories}::{serializedValues}::{ChartTitle}::{XAxisTitle}::{YAxisTitle}::{SeriesColor}::{DataLabelMode}::{TotalValue}::{ShowYAxisLabels}::{CenterTitle}";
        }

        /// <summary>
        /// Releases the JS chart when Blazor removes the component.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await DestroyChartAsync();
        }
    }
}
