/*
 * Draws a distribution chart in the browser by handing data to a JavaScript chart service. The
 * render tree only lays out a sized container and an empty inner div with a per-instance id. After
 * the first render, OnAfterRenderAsync projects Data and PointAnnotations into plain arrays and
 * picks a palette. It then awaits the script loader and calls createChart with that id. The
 * returned JavaScript object reference is kept in chartInstance and released in DisposeAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using CalnoLix.WebUI.Components.Shared;
using CalnoLix.WebUI.Services.Interfaces;
using System;
using System.Collections.Generic;
namespace CalnoLix.WebUI.Components.Charts;

public class IntDataDistributedChartComponent : ComponentBase, IAsyncDisposable
{
    [Parameter]
    public List<IntDataPoint> Data { get; set; } = new();

    [Parameter]
    public List<ChartAnnotation> PointAnnotations { get; set; } = new();

    [Parameter]
    public string[] Colors { get; set; } = Array.Empty<string>();

    [Parameter]
    public string? AspectRatio { get; set; } = "5/1";

    [Parameter]
    public string? ChartTitle { get; set; }

    [Parameter]
    public string? XAxisTitle { get; set; }

    [Parameter]
    public string? YAxisTitle { get; set; }

    [Inject]
    private IClientScriptLoader ClientScriptLoader { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    /// <summary>
    /// The GUID makes the element id unique per instance, so several charts on one page each
    /// address their own div.
    /// </summary>
    private string ChartId { get; set; } = $"int-dist-chart-{Guid.NewGuid()}";
    private IJSObjectReference? chartInstance;

    /// <summary>
    /// With the default "5/1" the container is five times wider than tall. The absolutely
    /// positioned inner div fills it, so this style sets the chart size. A null or empty
    /// AspectRatio emits no style.
    /// </summary>
    private string ContainerStyle => !string.IsNullOrEmpty(AspectRatio) ? $"aspect-ratio: {AspectRatio};" : string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "line-chart-container");
        builder.AddAttribute(2, "style", ContainerStyle);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "id", ChartId);
        builder.AddAttribute(5, "class", "line-chart");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(6, "\n\n");
        builder.AddMarkupContent(7, "<style>\n    .line-chart-container {\n        position: relative;\n        width: 100%;\n        height: 100%;\n        display: block;\n    }\n    .line-chart {\n        position: absolute;\n        top: 0;\n        left: 0;\n        right: 0;\n        bottom: 0;\n        width: 100% !important;\n        height: 100% !important;\n    }\n</style>");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The chart is created only on the first render, once the target div exists in the DOM.
        // Later renders and parameter changes do not call into JavaScript again.
        if (firstRender)
        {
            var serializedData = Data.Select(p => new
            {
                p.Index,
                p.Value,
                TooltipItems = p.TooltipItems.ToArray(),
                p.TooltipHeader,
                p.TooltipValueLabel,
                p.TooltipItemsHeader
            }).ToArray();
            var serializedAnnotations = PointAnnotations.Select(a => new
            {
                Index = a.Index,
                Text = a.Text,
                Color = a.Color
            }).ToArray();

            // Caller-supplied colors win when any are given; otherwise one color is generated per
            // data point.
            var palette = Colors is { Length: > 0 } ? Colors : GeneratePalette(Data.Count);

            await ClientScriptLoader.EnsureChartRuntimeAsync();

            chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>("IntDataDistributedChartService.createChart",
                ChartId,
                serializedData,
                palette,
                ChartTitle,
                serializedAnnotations,
                XAxisTitle,
                YAxisTitle);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance != null)
        {
            // Any exception from releasing the JavaScript reference is ignored, so disposal does
            // not throw. If the chart was never created, there is nothing to release.
            try { await chartInstance.DisposeAsync(); } catch { }
        }
    }

    private string[] GeneratePalette(int count)
    {
        if (count <= 0) return Array.Empty<string>();
        var list = new List<string>(count);
        double golden = 137.508; // golden angle in degrees
        for (int i = 0; i < count; i++)
        {
            // Hues for successive indexes: i=1 gives 137.508, written as hsl(138,65%,50%); i=3
            // gives 412.524 % 360 = 52.524, written as 53.
            double h = (i * golden) % 360d; // use golden angle step for good spread
            list.Add($"hsl({h:F0},65%,50%)");
        }
        return list.ToArray();
    }
}
