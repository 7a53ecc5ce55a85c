/*
 * Draws a donut chart by rendering an empty host div with a per-instance id and having the
 * JavaScript DonutChartService draw labelled values, optional colors and a title into it.
 * OnParametersSet compares a text signature of all inputs with the previous one and sets a rebuild
 * flag only on change. OnAfterRenderAsync acts after the first render or when the flag is set,
 * once the host div exists in the DOM. Each rebuild destroys and disposes the old JS chart
 * reference before loading the chart runtime and creating a new chart, and component disposal runs
 * the same teardown.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Globalization;

namespace CalnoLix.WebUI.Components.Shared
{
    public class DonutChartComponent : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private IClientScriptLoader ClientScriptLoader { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        [Parameter]
        public required string[] Labels { get; set; }

        [Parameter]
        public required double[] Values { get; set; }

        /// <summary>
        /// Defaults to an empty array, so joining it into the signature and passing it to JS never
        /// involves null.
        /// </summary>
        [Parameter]
        public string[] Colors { get; set; } = Array.Empty<string>();

        [Parameter]
        public string? ChartTitle { get; set; }

        [Parameter]
        public bool CenterTitle { get; set; } = false;

        /// <summary>
        /// The Guid suffix keeps the id distinct when several donut charts share a page; JS locates
        /// the host element by it.
        /// </summary>
        private readonly string ChartId = $"donut-chart-{Guid.NewGuid()}";
        private IJSObjectReference? chartInstance;
        private bool shouldReinitializeChart;
        /// <summary>
        /// Starts null, so the first parameter set always counts as a change.
        /// </summary>
        private string? chartDataSignature;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "donut-chart-root");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", ChartId);
            builder.AddAttribute(4, "class", "donut-chart-canvas");
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // A signature of contents rather than array references means equal data passed again
            // causes no rebuild, while edits made inside the same arrays still cause one.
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
            // Cleared before awaiting, so a render arriving mid-rebuild does not start another
            // rebuild for the same change.
            shouldReinitializeChart = false;

            // Empty or length-mismatched inputs leave no chart at all; for example, 4 labels with
            // 3 values removes any existing chart.
            if (Labels.Length == 0 || Values.Length == 0 || Labels.Length != Values.Length)
            {
                await DestroyChartAsync();
                return;
            }

            await DestroyChartAsync();
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            // The argument order must match createChart's parameters; here Values comes before
            // Labels, the reverse of their order in the signature.
            chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "DonutChartService.createChart",
                ChartId,
                Values,
                Labels,
                ChartTitle,
                Colors,
                CenterTitle
            );
        }

        /// <summary>
        /// Each JS call is caught on its own, so a failing destroy still lets dispose run, and
        /// chartInstance ends up null either way.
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
            var serializedLabels = string.Join("|", Labels);
            // Invariant F4 formatting keeps the signature culture-independent and treats values
            // that agree to four decimals as equal; for example, 0.50001 and 0.50004 both give
            // "0.5000".
            var serializedValues = string.Join("|", Values.Select(v => v.ToString("F4", CultureInfo.InvariantCulture)));
            var serializedColors = string.Join("|", Colors);

            return $"{serializedLabels}::{serializedValues}::{serializedColors}::{ChartTitle}::{CenterTitle}";
        }

        /// <summary>
        /// Tears down the JS chart when the component is removed.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await DestroyChartAsync();
        }
    }
}
