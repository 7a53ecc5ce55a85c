/*
 * Turns Elo data into a bucketed histogram and renders it through
 * IntDataDistributedChartComponent. On every parameter update, BuildDistribution recomputes
 * Distribution. It prefers the precomputed buckets in EloBucketsResult and otherwise groups the
 * raw EloRatings by BucketSize. Rendering emits the chart only when Distribution has points, so
 * empty input shows nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Shared;

namespace CalnoLix.WebUI.Components.Charts;

public class EloRatingInBuckets : ComponentBase
{
    [Parameter]
    public SelectEloBucketsQueryResult? EloBucketsResult { get; set; }
    
    [Parameter]
    public List<(string, decimal)> EloRatings { get; set; } = new List<(string, decimal)>();

    [Parameter]
    public int BucketSize { get; set; } = 50;

    [Parameter]
    public string ChartTitle { get; set; } = "Рейтинг Elo";

    [Parameter]
    public string AspectRatio { get; set; } = "5/1";

    /// <summary>
    /// Replaced with a new list on every parameter update rather than modified in place.
    /// </summary>
    private List<IntDataPoint> Distribution { get; set; } = new List<IntDataPoint>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Distribution.Any())
        {
            builder.OpenComponent<IntDataDistributedChartComponent>(0);
            builder.AddComponentParameter(1, "Data", Distribution);
            builder.AddComponentParameter(2, "ChartTitle", ChartTitle);
            builder.AddComponentParameter(3, "AspectRatio", AspectRatio);
            builder.CloseComponent();
        }
    }

    protected override void OnParametersSet()
    {
        BuildDistribution();
    }

    private void BuildDistribution()
    {
        // Precomputed buckets take precedence: when present, EloRatings and BucketSize are
        // ignored, and each bucket's own BucketSize sets its tooltip range. Index truncates a
        // fractional BucketStart.
        if (EloBucketsResult != null && EloBucketsResult.EloBuckets.Any())
        {
            Distribution = EloBucketsResult.EloBuckets
                .OrderBy(b => b.BucketStart)
                .Select(b => new IntDataPoint
                {
                    Index = (int)b.BucketStart,
                    Value = b.NumberOfPlayersInBucket,
                    TooltipHeader = $"Диапазон Elo: {b.BucketStart}-{b.BucketStart + (decimal)b.BucketSize - 1}",
                    TooltipValueLabel = "Игроков",
                    TooltipItemsHeader = $"Случайные игроки из диапазона:",
                    TooltipItems = b.TopPlayersInTheBucket.Select(p => p.Name ?? "").ToList()
                })
                .ToList();
            return;
        }

        // A non-positive BucketSize would divide by zero or give meaningless buckets, so it yields
        // an empty chart, just as missing ratings do.
        if (EloRatings.Count == 0 || BucketSize <= 0)
        {
            Distribution = new List<IntDataPoint>();
            return;
        }

        // Группируем по корзинам на основе BucketSize
        var result = EloRatings
            .Where(v => v.Item2 >= 0)
            .GroupBy(v => (int)(Math.Floor(v.Item2 / BucketSize) * BucketSize))
            .OrderBy(g => g.Key)
            .Select(g => new IntDataPoint
            {
                Index = g.Key,
                Value = g.Count(),
                TooltipHeader = $"Диапазон Elo: {g.Key}-{g.Key + BucketSize - 1}",
                TooltipValueLabel = "Игроков",
                TooltipItemsHeader = "Игроки",
                TooltipItems = g.OrderByDescending(v => v).Select(v => $"{v.Item1} ({v.Item2:F2})").ToList()
            })
            .ToList();

        // Negative ratings were dropped, and only non-empty buckets produce a point, so Index
        // values can have gaps. For example, with BucketSize 50 a rating of 1234.56 gives
        // floor(24.69) * 50 = 1200, and the tooltip range is 1200-1249.
        Distribution = result;
    }
}
