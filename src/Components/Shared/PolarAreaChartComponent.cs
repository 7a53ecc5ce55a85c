/*
 * Renders a polar area chart whose data comes from a list of items through caller-supplied
 * selector functions. After the first render, the items are projected to numeric values and text
 * labels, the chart runtime is ensured, and a browser-side chart is created once in the div
 * identified by ChartId. Later parameter changes are not sent to the script. The returned script
 * object reference is kept only so it can be released on disposal.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.Shared;

public class PolarAreaChartComponent<TData> : ComponentBase, IAsyncDisposable where TData : class
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    /// <summary>
    /// Items, XValue and YValue have no defaults and are all used at initialization. If any of them
    /// is null, an exception occurs there and goes to the catch block.
    /// </summary>
    [Parameter] public IList<TData> Items { get; set; }
    // Expression to select the X value (label)
    [Parameter] public Func<TData, string> XValue { get; set; }
    // Expression to select the Y value (radius)
    [Parameter] public Func<TData, decimal?> YValue { get; set; }
    [Parameter] public string ChartTitle { get; set; }
    /// <summary>
    /// Trimmed to the item count before sending, so with four items only the first four colors go
    /// out.
    /// </summary>
    [Parameter] public IList<string> SeriesColors { get; set; } = new List<string>()
    {
        "#594AE2",
        "#ABE5A1",
        "#0065ff",
        "#39539E",
        "#0077B5",
        "#FF0000",
        "#00CC66"
    };
    
    /// <summary>
    /// A new Guid per instance keeps element ids distinct when several polar charts share a page.
    /// </summary>
    private string ChartId { get; set; } = $"polar-chart-{Guid.NewGuid()}";
    private IJSObjectReference chartInstance;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "polar-chart-container");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "id", ChartId);
        __builder.AddAttribute(4, "class", "polar-chart");
        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(5, "\n\n");

        __builder.AddMarkupContent(6,
            "<style>\n    .polar-chart-container {\n        position: relative;\n        width: 100%;\n        height: 100%;\n        display: block;\n        aspect-ratio: 1/1;\n    }\n    .polar-chart {\n        position: absolute;\n        top: 0;\n        left: 0;\n        right: 0;\n        bottom: 0;\n        width: 100% !important;\n        height: 100% !important;\n    }\n</style>");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Creation waits for the first render, when the target div exists.
        if (firstRender)
        {
            await InitializeChartAsync();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // Extract radius (y) values, labels (x) and series colors.
            var values = Items.Select(item => (double)(YValue(item) ?? 0)).ToArray();
            // A null YValue result becomes 0 before conversion to double for interop, for example
            // null gives 0.0. Labels are sent exactly as the selector returns them.
            var labels = Items.Select(item => XValue(item)).ToArray();
            var theme = new { Bg = "#ffffff", Border = "#333333", Tooltip = "#333333", Text = "#ffffff" };
            // Projection happens before this await, so a throwing selector stops the method before
            // any loading.
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            var instance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "PolarAreaChartService.createChart",
                ChartId,
                values,
                labels,
                theme,
                ChartTitle,
                SeriesColors.Take(values.Length).ToArray()
            );
            // Stored only if createChart returns. On failure it stays null and DisposeAsync does
            // nothing.
            chartInstance = instance;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Error initializing polar area chart: {ex.Message}");
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance != null)
        {
            try
            {
                // Any exception from releasing the reference is discarded.
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
