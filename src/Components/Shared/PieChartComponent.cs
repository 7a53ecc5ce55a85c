/*
 * Renders a pie chart by emitting a container div with a per-instance element id and handing the
 * data to a browser-side chart script through JS interop. After the first render the chart is
 * created, and the returned script object reference is kept. When parameters change later, new
 * values and labels are pushed to that same object, but only if they differ from the copies saved
 * at the last create or update. Disposal releases the script reference.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.Shared;

public class PieChartComponent : ComponentBase, IAsyncDisposable
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Compared element by element with prevValues in OnParametersSetAsync, so replacing the array
    /// with one of equal contents triggers no update.
    /// </summary>
    [Parameter] public double[] Values { get; set; } = Array.Empty<double>();

    [Parameter] public string[] Labels { get; set; } = Array.Empty<string>();

    /// <summary>
    /// Only the first Values.Length colors are sent. With these seven defaults and nine values, the
    /// color array sent has seven entries.
    /// </summary>
    [Parameter]
    public string[] Colors { get; set; } =
    [
        "#594AE2",
        "#ABE5A1",
        "#0065ff",
        "#39539E",
        "#0077B5",
        "#FF0000",
        "#00CC66"
    ];

    [Parameter] public string ChartTitle { get; set; } = string.Empty;

    // Track previous values to compare for updates
    private double[] prevValues = Array.Empty<double>();
    /// <summary>
    /// Both snapshots are copies made with ToArray, so if a caller changes its own array in place,
    /// the next parameter set still sees a difference.
    /// </summary>
    private string[] prevLabels = Array.Empty<string>();

    // Unique identifier for the chart
    public string ChartId { get; private set; } = $"pie-chart-{Guid.NewGuid()}";

    // Reference to the chart instance (as IJSObjectReference for disposal)
    private IJSObjectReference? chartInstance;

    /// <summary>
    /// The inner div's id is ChartId, the same string passed to createChart, so the attribute and
    /// the interop argument must stay in step.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "pie-chart-container");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "id", ChartId);
        __builder.AddAttribute(4, "class", "pie-chart");
        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(5, "\n\n");

        // Every instance emits this style block, so several pie charts on one page each add an
        // identical copy.
        __builder.AddMarkupContent(6,
            "<style>\n    .pie-chart-container {\n        position: relative;\n        width: 80%;\n        height: 100%;\n        display: block;\n        margin-left: auto;\n        margin-right: auto;\n        aspect-ratio: 1/1;\n    }\n    .pie-chart {\n        position: absolute;\n        top: 0;\n        left: 0;\n        right: 0;\n        bottom: 0;\n        width: 100% !important;\n        height: 100% !important;\n    }\n</style>");
    }

    // Helper method to compare arrays
    private bool ArraysEqual<T>(T[] a1, T[] a2)
    {
        // Different lengths return false at once, for example three new values against two stored
        // ones.
        if (a1.Length != a2.Length)
            return false;
        for (int i = 0; i < a1.Length; i++)
        {
            // EqualityComparer<T>.Default compares doubles and strings by value, so a fresh {1.5,
            // 2} equals a stored {1.5, 2}.
            if (!EqualityComparer<T>.Default.Equals(a1[i], a2[i]))
                return false;
        }

        return true;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Creation waits for the first render because only then does the div with ChartId exist in
        // the page.
        if (firstRender)
        {
            await InitializeChartAsync();
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // Update chart only if chartInstance exists and data has changed.
        if (chartInstance != null && (!ArraysEqual(Values, prevValues) || !ArraysEqual(Labels, prevLabels)))
        {
            // OnParametersSetAsync runs before the first OnAfterRenderAsync, while chartInstance
            // is still null. Initial parameters therefore never reach this branch; creation sends
            // them and sets the snapshots itself.
            await UpdateChartAsync();
            // Snapshots are refreshed after the update call returns, so the next parameter set
            // compares against what was just sent.
            prevValues = Values.ToArray();
            prevLabels = Labels.ToArray();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // Awaited before the interop call, so loading completes before createChart is invoked.
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            var theme = new { Bg = "#ffffff", Border = "#333333", Tooltip = "#333333", Text = "#ffffff" };
            var chartColors = Colors.Take(Values.Length).ToArray();
            var instance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "PieChartService.createChart",
                ChartId,
                Values,
                Labels,
                theme,
                ChartTitle,
                chartColors
            );
            // Assigned only on success. If anything above throws, chartInstance stays null and
            // later parameter changes never trigger an update.
            chartInstance = instance;

            prevValues = Values.ToArray();
            prevLabels = Labels.ToArray();
        }
        catch (Exception ex)
        {
            // The error is written to the console and not rethrown, so a failed chart leaves an
            // empty div and the component keeps rendering.
            Console.Error.WriteLine($"Error initializing pie chart: {ex.Message}");
        }
    }

    private async Task UpdateChartAsync()
    {
        try
        {
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            var chartColors = Colors.Take(Values.Length).ToArray();
            // The stored reference is passed as the first argument. Only values, labels and colors
            // are resent, so the theme and title stay as set at creation.
            await JSRuntime.InvokeVoidAsync("PieChartService.updateChart", chartInstance, Values, Labels, chartColors);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Error updating pie chart: {ex.Message}");
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Null when creation failed or never ran; in that case nothing is released.
        if (chartInstance != null)
        {
            try
            {
                // Releases the script-side reference. The catch-all discards any exception, so
                // disposal always completes.
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
