/*
 * Renders a rainbow chart of one main item and a list of additional items, together with a
 * server-rendered legend. The legend is rebuilt in BuildRenderTree from the selector functions on
 * every render. The chart itself is created once after the first render, by passing projected
 * values, labels, colors and dash size to a browser-side script. The two take the main label from
 * different sources: the legend shows XValue(MainItem), while the chart receives MainLabel. The
 * script reference is kept only for release on disposal.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;


namespace CalnoLix.WebUI.Components.Shared;

public class RainbowChartComponent<TData> : ComponentBase, IAsyncDisposable where TData : class
{
    [Inject] private IClientScriptLoader ClientScriptLoader { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    /// <summary>
    /// Passed to the chart as the main label and, when ChartTitle is null, also used as the title.
    /// </summary>
    [Parameter] public string MainLabel { get; set; } = "Рейтинг игрока";
    [Parameter] public string MainColor { get; set; } = "#1E88E5";
    [Parameter] public TData MainItem { get; set; }

    /// <summary>
    /// The legend gives additional item i the color at index i. The chart receives the whole list,
    /// not trimmed to the item count.
    /// </summary>
    [Parameter] public IList<string> AdditionalColors { get; set; } = new List<string>()
    {
        "#FF5722",
        "#4CAF50",
        "#FFC107",
        "#9C27B0",
        "#607D8B"
    };

    /// <summary>
    /// When this is null the legend loop is skipped, but initialization calls Select on it, which
    /// throws and goes to the catch block.
    /// </summary>
    [Parameter] public IList<TData> AdditionalItems { get; set; }

    /// <summary>
    /// Both selectors run during every render for the legend and again at initialization, so each
    /// item is read more than once.
    /// </summary>
    [Parameter] public Func<TData, string> XValue { get; set; }
    [Parameter] public Func<TData, decimal?> YValue { get; set; }

    [Parameter] public string ChartTitle { get; set; }
    [Parameter] public int DashSize { get; set; } = 2;

    // Unique identifier for the chart
    private string ChartId { get; set; } = $"rainbow-chart-{Guid.NewGuid()}";

    // Reference to the chart instance (as IJSObjectReference for disposal)
    private IJSObjectReference chartInstance;

    /// <summary>
    /// The legend markup is rebuilt on each render, so parameter changes refresh it even though the
    /// chart script is called only once.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "rainbow-chart-container");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "id", ChartId);
        __builder.AddAttribute(4, "class", "rainbow-chart");
        __builder.CloseElement();
        __builder.AddMarkupContent(5, "\n    ");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "rainbow-chart-legend");

        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "legend-item");
        __builder.OpenElement(10, "span");
        __builder.AddAttribute(11, "class", "legend-color");
        // MainColor is concatenated into the style attribute exactly as given.
        __builder.AddAttribute(12, "style", "background-color: " + MainColor);
        __builder.CloseElement();
        __builder.AddMarkupContent(13, "\n            ");
        __builder.OpenElement(14, "span");
        __builder.AddAttribute(15, "class", "legend-label");
        __builder.AddContent(16, XValue(MainItem));
        __builder.AddContent(17, " : ");
        // The raw decimal? is added as content, so a null value renders as empty text. The chart
        // receives 0 for the same item.
        __builder.AddContent(18, YValue(MainItem));
        __builder.CloseElement();
        __builder.CloseElement();
        
        if (AdditionalItems != null)
        {
            for(int i =0; i < AdditionalItems.Count; i++)
            {
              // Indexes past the end of AdditionalColors fall back to #808080. With the five
              // defaults, index 5 (the sixth item) is the first to use the fallback.
              var color = i < AdditionalColors.Count ? AdditionalColors[i] : "#808080";

              var label = XValue(AdditionalItems[i]);
              var number = YValue(AdditionalItems[i]);  
    
              // Sequence numbers 19 to 29 are fixed per source position and repeat on each
              // iteration, which is how the render tree expects loop content to be numbered.
              __builder.OpenElement(19, "div");
              __builder.AddAttribute(20, "class", "legend-item");
              __builder.OpenElement(21, "span");  
              __builder.AddAttribute(22, "class", "legend-color");
              __builder.AddAttribute(23, "style", "background-color: " + color);
              __builder.CloseElement();
              __builder.AddMarkupContent(24, "\n                    ");  
              __builder.OpenElement(25, "span");
              __builder.AddAttribute(26, "class", "legend-label");
              __builder.AddContent(27, label);  
              __builder.AddContent(28, " : ");           
              __builder.AddContent(29, number);  
              __builder.CloseElement();
              __builder.CloseElement();
            }
        }
        

        // Closes the legend div; the next CloseElement closes the outer container.
        __builder.CloseElement();

        __builder.CloseElement();

        __builder.AddMarkupContent(30, "\n\n");

        // Each instance emits this style block, including the legend-item, legend-color and
        // legend-label rules.
        __builder.AddMarkupContent(31,
            "<style>\n    .rainbow-chart-container {\n        position: relative;\n        width: 100%;\n        height: 300px;\n    }\n    .rainbow-chart {\n        position: absolute;\n        top: 0;\n        left: 0;\n        right: 0;\n        bottom: 0;\n        width: 100% !important;\n        height: 100% !important;\n    }\n    .rainbow-chart-legend {\n        position: absolute;\n        bottom: 10px;\n        left: 50%;\n        transform: translateX(-50%);\n        display: flex;\n        flex-wrap: wrap;\n        justify-content: center;\n        gap: 2px;\n        background-color: rgba(255, 255, 255, 0.8);\n        padding: 6px 10px;\n        border-radius: 4px;\n        font-size: 0.8rem;\n    }\n    .legend-item {\n        display: flex;\n        align-items: center;\n        gap: 5px;\n    }\n    .legend-color {\n        width: 12px;\n        height: 12px;\n        border-radius: 50%;\n        display: inline-block;\n    }\n    .legend-label {\n        max-width: 120px;\n        white-space: nowrap;\n        overflow: hidden;\n        text-overflow: ellipsis;\n    }\n</style>");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The chart is created after the first render, when the ChartId div exists.
        if (firstRender)
        {
            await InitializeChartAsync();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // Get the main values from the fields.
            var mainLabel = MainLabel;
            var mainColor = MainColor;
            // A null main value becomes 0 for the chart, for example null gives 0.0, while the
            // legend shows it as empty.
            var mainValue = (double)(YValue(MainItem) ?? 0);
            // Use the expressions directly:
            var additionalValues = AdditionalItems.Select(item => (double)(YValue(item) ?? 0)).ToArray();
            // AdditionalItems is projected without a null check. A null list throws here and no
            // chart is created.
            var additionalLabels = AdditionalItems.Select(item => XValue(item)).ToArray();
            var theme = new { Bg = "#ffffff", Border = "#333333", Text = "#f1f1f1" };
            // Awaited after projection, so a throwing selector stops the method before any
            // loading.
            await ClientScriptLoader.EnsureChartRuntimeAsync();
            // The title falls back to MainLabel when ChartTitle is null. AdditionalColors is sent
            // in full, while the legend applies its own fallback color for items beyond the list.
            var instance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "RainbowChartService.createChart",
                ChartId,
                mainValue,
                mainLabel,
                additionalValues,
                additionalLabels,
                theme,
                ChartTitle ?? mainLabel,
                mainColor,
                DashSize,
                AdditionalColors.ToArray()
            );
            // Stays null if anything above throws, so DisposeAsync then skips release.
            chartInstance = instance;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Error initializing chart: {ex.Message}");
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
