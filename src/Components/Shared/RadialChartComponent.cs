/*
 * Renders a radial chart of one main item plus a list of additional items, each read through
 * caller-supplied label and value selectors. After the first render, all items are projected to
 * labels and doubles and the chart runtime is ensured. A single createChart call then passes them,
 * with colors, dash size and value suffix, to a browser-side script. The chart is created once and
 * not updated afterwards; its script reference is kept for release on disposal.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.Shared;

public class RadialChartComponent<TData> : ComponentBase, IAsyncDisposable where TData : class
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    /// <summary>
    /// MainColor1 and MainColor2 are passed as two separate arguments, apart from AdditionalColors.
    /// </summary>
    [Parameter] public string MainColor1 { get; set; } = "#594AE2";
    [Parameter] public string MainColor2 { get; set; } = "#ABE5A1";
    [Parameter] public TData MainItem { get; set; }
    /// <summary>
    /// Sent in full rather than trimmed to AdditionalItems.Count, so all five defaults go out even
    /// for two additional items.
    /// </summary>
    [Parameter] public IList<string> AdditionalColors { get; set; } = new List<string>()
    {
        "#0065ff",
        "#39539E",
        "#0077B5",
        "#FF0000",
        "#00CC66"
    };
    [Parameter] public IList<TData> AdditionalItems { get; set; }
    // Expression to select the X value (label)
    [Parameter] public Func<TData, string> XValue { get; set; }
    // Expression to select the Y value (numeric value)
    [Parameter] public Func<TData, decimal?> YValue { get; set; }
    [Parameter] public string ChartTitle { get; set; }
    /// <summary>
    /// DashSize and ValueSuffix are passed unchanged to createChart.
    /// </summary>
    [Parameter] public int DashSize { get; set; } = 2;
    [Parameter] public string ValueSuffix { get; set; } = "";

    /// <summary>
    /// Per-instance id, so each radial chart has its own target div.
    /// </summary>
    private string ChartId { get; set; } = $"radial-chart-{Guid.NewGuid()}";
    private IJSObjectReference chartInstance;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "radial-chart-container");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "id", ChartId);
        __builder.AddAttribute(4, "class", "radial-chart");
        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(5, "\n\n");

        __builder.AddMarkupContent(6,
            "<style>\n    .radial-chart-container {\n        position: relative;\n        width: 100%;\n        height: 100%;\n        max-width: 380px;\n        display: block;\n        aspect-ratio: 1/1;\n    }\n    .radial-chart {\n        position: absolute;\n        top: 0;\n        left: 0;\n        right: 0;\n        bottom: 0;\n        width: 100% !important;\n        height: 100% !important;\n    }\n</style>");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Creation waits for the first render so the div with ChartId is present.
        if (firstRender)
        {
            await InitializeChartAsync();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // Extract main item values and labels from the provided expressions
            var mainLabel = XValue(MainItem);
            // A null value becomes 0 before conversion to double, for example a null YValue for
            // MainItem gives 0.0.
            var mainValue = (double)(YValue(MainItem) ?? 0);
            // Extract additional items values and labels
            var additionalValues = AdditionalItems.Select(item => (double)(YValue(item) ?? 0)).ToArray();
            // AdditionalItems has no default. If it is null, Select throws, the catch block logs
            // the error and no chart is created.
            var additionalLabels = AdditionalItems.Select(item => XValue(item)).ToArray();

            // Theme configuration.
            var theme = new { Bg = "#ffffff", Border = "#333333", Text = "#f1f1f1" };
            // Projection happens before this await, so a selector failure stops the method before
            // any loading.
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            // ChartTitle ?? mainLabel makes the main item's label the title when no title is
            // given. Only null falls back, so an empty title is sent as empty.
            var instance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "RadialChartService.createChart",
                ChartId,
                mainValue,
                mainLabel,
                additionalValues,
                additionalLabels,
                theme,
                ChartTitle ?? mainLabel,
                MainColor1,
                MainColor2,
                DashSize,
                AdditionalColors.ToArray(),
                ValueSuffix
            );
            // Assigned only when creation succeeds. DisposeAsync relies on this to skip release
            // after a failure.
            chartInstance = instance;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Error initializing radial chart: {ex.Message}");
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance != null)
        {
            try
            {
                // Exceptions while releasing the script reference are discarded.
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
