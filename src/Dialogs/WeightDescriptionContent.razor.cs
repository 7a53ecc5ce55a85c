/*
 * Builds the data behind two explanatory SVG charts and their captions. The first chart shows how
 * pair weight from Elo2TauFormula changes with distance in a tournament. The second shows how
 * TournamentSizeCoefficient changes with player count. BuildModel and BuildTournamentSizeModel
 * each sample their formula over an integer range and pick a few highlighted points. They pass the
 * samples to a chart builder, which maps values into the fixed plot area and emits SVG path
 * strings, guides, markers and axis labels. When TotalPlayers is not supplied, every computation
 * uses a sample size of 80.
 */
using Microsoft.AspNetCore.Components;
using System.Globalization;
using CalnoLix.EloFormulas;

namespace CalnoLix.WebUI.Dialogs;

public partial class WeightDescriptionContent : ComponentBase
{
    /// <summary>
    /// Canvas size and padding in SVG units. The plot area is 320 - 36 - 16 = 268 wide and 118 - 10
    /// - 24 = 84 tall, with its bottom edge at y = 94.
    /// </summary>
    private const int ChartWidth = 320;
    private const int ChartHeight = 118;
    private const int ChartPaddingTop = 10;
    private const int ChartPaddingRight = 16;
    private const int ChartPaddingBottom = 24;
    private const int ChartPaddingLeft = 36;
    /// <summary>
    /// The size chart always spans at least players 10 through 120, and stretches to the right when
    /// the tournament is larger.
    /// </summary>
    private const int TournamentSizeChartMinimumPlayers = 10;
    private const int TournamentSizeChartDefaultMaxPlayers = 120;
    private const int SampleTournamentPlayersCount = 80;
    /// <summary>
    /// Value ranges at or below this are drawn as a flat line through the vertical middle, which
    /// avoids dividing by a near-zero range.
    /// </summary>
    private const double WeightRangeEpsilon = 0.0001d;

    [Parameter]
    public int? TotalPlayers { get; set; }

    [Parameter]
    public string TournamentName { get; set; }

    [Parameter]
    public bool ShowFullFormulaExplanation { get; set; }

    /// <summary>
    /// Falls back to a sample of 80 players when no count is given, so every chart and description
    /// still has data to show.
    /// </summary>
    private int EffectiveTotalPlayers => TotalPlayers ?? SampleTournamentPlayersCount;
    /// <summary>
    /// Clamps the largest pair distance to 1..100. For example, 80 players give 79 and 150 players
    /// give 100.
    /// </summary>
    private int EffectiveConfiguredMaximumDistance => Math.Min(
        Math.Max(1, EffectiveTotalPlayers - 1),
        100);

    /// <summary>
    /// Samples the pair weight at each distance from 1 to players - 1 and derives the segment flags
    /// used by the text. With 80 players: maxDistance 79, maximumWeightDistance 79, middle 40, and
    /// no maximum plateau. With 150 players: maxDistance 149, maximumWeightDistance 100, middle 50,
    /// and a maximum plateau.
    /// </summary>
    private WeightDescriptionModel BuildModel()
    {
        var totalPlayers = Math.Max(1, EffectiveTotalPlayers);
        // A count of 0, 1 or 2 players still yields maxDistance 1, so the point list is never
        // empty and points[0] is valid.
        var maxDistance = Math.Max(1, totalPlayers - 1);
        var hasMinimumPlateau = maxDistance > 1;
        var plateauEndDistance = 1;
        var maximumWeightDistance = Math.Min(maxDistance, 100);
        // The raw EffectiveTotalPlayers goes to the formula, not the clamped totalPlayers.
        var points = Enumerable.Range(1, maxDistance)
            .Select(distance => new WeightPoint(distance, Elo2TauFormula.CalculatePairWeight(distance, EffectiveTotalPlayers)))
            .ToList();
        // Minimum and maximum are read from the nearest and farthest distances rather than found
        // by scanning all weights.
        var minimumWeight = points[0].Weight;
        var maximumWeight = points[^1].Weight;
        var hasMaximumPlateau = maximumWeightDistance < maxDistance;
        var hasRisingSegment = maximumWeightDistance > plateauEndDistance;
        // With a single distance there is no rising segment, so the middle falls back to that one
        // distance.
        var middleDistance = plateauEndDistance < maximumWeightDistance
            ? (plateauEndDistance + maximumWeightDistance) / 2
            : maximumWeightDistance;

        return new WeightDescriptionModel(
            MaxDistance: maxDistance,
            PlateauEndDistance: plateauEndDistance,
            MiddleDistance: middleDistance,
            MaximumWeightDistance: maximumWeightDistance,
            MinimumWeight: minimumWeight,
            MaximumWeight: maximumWeight,
            HasMinimumPlateau: hasMinimumPlateau,
            HasMaximumPlateau: hasMaximumPlateau,
            HasRisingSegment: hasRisingSegment,
            Examples: GetExamples(points, maxDistance),
            Chart: BuildChart(points, maxDistance, minimumWeight, maximumWeight));
    }

    /// <summary>
    /// Samples the size coefficient for every player count on the chart's range and selects summary
    /// points. For 80 players the range is 10..120 and the summary counts are 10, 30, 70, 80 and
    /// 120.
    /// </summary>
    private TournamentSizeDescriptionModel BuildTournamentSizeModel()
    {
        var chartMinPlayers = TournamentSizeChartMinimumPlayers;
        var chartMaxPlayers = Math.Max(
            Math.Max(EffectiveTotalPlayers, chartMinPlayers),
            TournamentSizeChartDefaultMaxPlayers);
        var points = Enumerable.Range(chartMinPlayers, chartMaxPlayers - chartMinPlayers + 1)
            .Select(playersCount => new TournamentSizePoint(
                PlayersCount: playersCount,
                Value: TournamentSizeCoefficient.Calculate(playersCount)))
            .ToList();
        var currentTournamentValue = TournamentSizeCoefficient.Calculate(EffectiveTotalPlayers);
        // The first sample is taken as the maximum and the last as the minimum, so the y axis puts
        // the smallest count's value at the top.
        var maximumValue = points[0].Value;
        var minimumValue = points[^1].Value;

        // The sorted set drops duplicates, for example when the tournament itself has 30 or 120
        // players. It also keeps the summary points in ascending order.
        var tickDistances = new SortedSet<int>
        {
            chartMinPlayers,
            Math.Clamp(30, chartMinPlayers, chartMaxPlayers),
            Math.Clamp(70, chartMinPlayers, chartMaxPlayers),
            EffectiveTotalPlayers,
            chartMaxPlayers
        };

        // A tournament smaller than 10 players has no sampled point. The ContainsKey filter drops
        // it from the summary instead of throwing.
        var pointByPlayersCount = points.ToDictionary(point => point.PlayersCount);
        var summaryPoints = tickDistances
            .Where(pointByPlayersCount.ContainsKey)
            .Select(playersCount => pointByPlayersCount[playersCount])
            .ToList();

        return new TournamentSizeDescriptionModel(
            ChartMaxPlayers: chartMaxPlayers,
            CurrentValue: currentTournamentValue,
            SummaryPoints: summaryPoints,
            Chart: BuildTournamentSizeChart(points, chartMinPlayers, chartMaxPlayers, minimumValue, maximumValue));
    }

    /// <summary>
    /// Picks the distances shown as examples: 1, the middle of the rising part, the point where
    /// weight reaches its ceiling, and the farthest distance. Duplicates collapse. For 80 players
    /// this gives 1, 40 and 79. For 150 players it gives 1, 50, 100 and 149.
    /// </summary>
    private IReadOnlyList<WeightPoint> GetExamples(IReadOnlyList<WeightPoint> points, int maxDistance)
    {
        var pointByDistance = points.ToDictionary(point => point.Distance);
        var minimumWeightDistance = 1;
        var maximumWeightDistance = Math.Min(maxDistance, 100);
        var hasRisingSegment = minimumWeightDistance < maximumWeightDistance;
        var middleRisingDistance = hasRisingSegment
            ? (minimumWeightDistance + maximumWeightDistance) / 2
            : maximumWeightDistance;
        var exampleDistances = new SortedSet<int>
        {
            1,
            minimumWeightDistance,
            middleRisingDistance,
            maximumWeightDistance,
            maxDistance
        };

        // Every chosen distance lies in 1..maxDistance, so each dictionary lookup finds a sampled
        // point.
        return exampleDistances
            .Select(distance => pointByDistance[distance])
            .ToList();
    }

    /// <summary>
    /// Maps each weight point into the 268 × 84 plot. Distance 1 sits at x = 36 and maxDistance at
    /// x = 304. The highest weight sits at y = 10 and the lowest at y = 94.
    /// </summary>
    private WeightChartModel BuildChart(
        IReadOnlyList<WeightPoint> points,
        int maxDistance,
        double minimumWeight,
        double maximumWeight)
    {
        const int plotWidth = ChartWidth - ChartPaddingLeft - ChartPaddingRight;
        const int plotHeight = ChartHeight - ChartPaddingTop - ChartPaddingBottom;

        var weightRange = maximumWeight - minimumWeight;
        var chartPoints = points
            .Select(point =>
            {
                // A single distance is centred horizontally at x = 36 + 134 = 170.
                var x = maxDistance == 1
                    ? ChartPaddingLeft + plotWidth / 2d
                    : ChartPaddingLeft + (point.Distance - 1d) / (maxDistance - 1d) * plotWidth;
                var y = weightRange <= WeightRangeEpsilon
                    ? ChartPaddingTop + plotHeight / 2d
                    : ChartPaddingTop + (maximumWeight - point.Weight) / weightRange * plotHeight;
                return new WeightChartPoint(point.Distance, point.Weight, x, y);
            })
            .ToList();

        // SVG polyline syntax: "x,y" pairs separated by spaces.
        var polylinePoints = string.Join(" ", chartPoints.Select(point => $"{FormatCoordinate(point.X)},{FormatCoordinate(point.Y)}"));
        var baseLineY = ChartHeight - ChartPaddingBottom;
        var firstPoint = chartPoints[0];
        var lastPoint = chartPoints[^1];
        // The area path starts on the baseline under the first point, follows the curve, and drops
        // back to the baseline under the last point. Z then closes it, so the region under the
        // line can be filled.
        var areaBody = string.Join(" L ", chartPoints.Select(point => $"{FormatCoordinate(point.X)} {FormatCoordinate(point.Y)}"));
        // One point cannot enclose an area, so the path is left empty.
        var areaPath = chartPoints.Count > 1
            ? $"M {FormatCoordinate(firstPoint.X)} {FormatCoordinate(baseLineY)} L {areaBody} L {FormatCoordinate(lastPoint.X)} {FormatCoordinate(baseLineY)} Z"
            : string.Empty;

        var yGuides = BuildYGuides(minimumWeight, maximumWeight, plotHeight);

        // Recomputes the same key distances as GetExamples, so the chart markers line up with the
        // example list.
        var middleRisingDistance = maxDistance > 1
            ? (1 + Math.Min(maxDistance, 100)) / 2
            : Math.Min(maxDistance, 100);
        var maximumWeightDistance = Math.Min(maxDistance, 100);
        var markerDistances = new HashSet<int>
        {
            1,
            middleRisingDistance,
            maximumWeightDistance,
            maxDistance
        };
        // Markers at the ceiling distance and at the farthest distance are flagged as highlighted.
        // With 150 players that means 100 and 149.
        var markers = chartPoints
            .Where(point => markerDistances.Contains(point.Distance))
            .Select(point => new WeightChartMarker(
                point.Distance,
                point.X,
                point.Y,
                point.Distance == maximumWeightDistance || point.Distance == maxDistance))
            .ToList();
        var xLabels = chartPoints
            .Where(point => markerDistances.Contains(point.Distance))
            .Select(point => new WeightAxisLabel(point.X, point.Distance.ToString(CultureInfo.InvariantCulture), GetAnchor(point.Distance, maxDistance)))
            .DistinctBy(label => label.Label)
            .ToList();

        return new WeightChartModel(
            PolylinePoints: polylinePoints,
            AreaPath: areaPath,
            PointCount: chartPoints.Count,
            YGuides: yGuides,
            Markers: markers,
            XLabels: xLabels);
    }

    /// <summary>
    /// Same layout as BuildChart, but x spans chartMinPlayers..chartMaxPlayers. The player count
    /// travels in the Distance field of WeightChartPoint.
    /// </summary>
    private WeightChartModel BuildTournamentSizeChart(
        IReadOnlyList<TournamentSizePoint> points,
        int chartMinPlayers,
        int chartMaxPlayers,
        double minimumValue,
        double maximumValue)
    {
        const int plotWidth = ChartWidth - ChartPaddingLeft - ChartPaddingRight;
        const int plotHeight = ChartHeight - ChartPaddingTop - ChartPaddingBottom;

        var valueRange = maximumValue - minimumValue;
        var chartPoints = points
            .Select(point =>
            {
                var x = chartMaxPlayers == chartMinPlayers
                    ? ChartPaddingLeft + plotWidth / 2d
                    : ChartPaddingLeft + (point.PlayersCount - chartMinPlayers) / (double)(chartMaxPlayers - chartMinPlayers) * plotWidth;
                var y = valueRange <= WeightRangeEpsilon
                    ? ChartPaddingTop + plotHeight / 2d
                    : ChartPaddingTop + (maximumValue - point.Value) / valueRange * plotHeight;
                return new WeightChartPoint(point.PlayersCount, point.Value, x, y);
            })
            .ToList();

        var polylinePoints = string.Join(" ", chartPoints.Select(point => $"{FormatCoordinate(point.X)},{FormatCoordinate(point.Y)}"));
        var baseLineY = ChartHeight - ChartPaddingBottom;
        var firstPoint = chartPoints[0];
        var lastPoint = chartPoints[^1];
        var areaBody = string.Join(" L ", chartPoints.Select(point => $"{FormatCoordinate(point.X)} {FormatCoordinate(point.Y)}"));
        var areaPath = chartPoints.Count > 1
            ? $"M {FormatCoordinate(firstPoint.X)} {FormatCoordinate(baseLineY)} L {areaBody} L {FormatCoordinate(lastPoint.X)} {FormatCoordinate(baseLineY)} Z"
            : string.Empty;

        var yGuides = BuildYGuides(minimumValue, maximumValue, plotHeight);

        // The same tick set as the summary points. Values outside the sampled range, such as a
        // tournament under 10 players, simply match no point.
        var markerPlayersCounts = new HashSet<int>
        {
            chartMinPlayers,
            Math.Clamp(30, chartMinPlayers, chartMaxPlayers),
            Math.Clamp(70, chartMinPlayers, chartMaxPlayers),
            EffectiveTotalPlayers,
            chartMaxPlayers
        };

        // Only the current tournament's own player count is highlighted.
        var markers = chartPoints
            .Where(point => markerPlayersCounts.Contains(point.Distance))
            .Select(point => new WeightChartMarker(
                point.Distance,
                point.X,
                point.Y,
                point.Distance == EffectiveTotalPlayers))
            .ToList();
        var xLabels = chartPoints
            .Where(point => markerPlayersCounts.Contains(point.Distance))
            .Select(point => new WeightAxisLabel(point.X, point.Distance.ToString(CultureInfo.InvariantCulture), GetAnchor(point.Distance, chartMaxPlayers)))
            .DistinctBy(label => label.Label)
            .ToList();

        return new WeightChartModel(
            PolylinePoints: polylinePoints,
            AreaPath: areaPath,
            PointCount: chartPoints.Count,
            YGuides: yGuides,
            Markers: markers,
            XLabels: xLabels);
    }

    /// <summary>
    /// Produces up to three horizontal guides: the maximum at the plot top, the midpoint at the
    /// middle, and the minimum at the bottom.
    /// </summary>
    private IReadOnlyList<WeightGuide> BuildYGuides(double minimumWeight, double maximumWeight, double plotHeight)
    {
        return
            new[]
            {
                new { Weight = maximumWeight, Y = (double)ChartPaddingTop },
                new { Weight = minimumWeight + (maximumWeight - minimumWeight) / 2d, Y = ChartPaddingTop + plotHeight / 2d },
                new { Weight = minimumWeight, Y = ChartPaddingTop + plotHeight }
            }
            .GroupBy(guide => FormatWeight(guide.Weight))
            .Select(group => group.First())
            .Select(guide => new WeightGuide(guide.Y, FormatWeight(guide.Weight)))
            .ToList();
    }

    private bool IsHighlightedDistance(int distance, WeightDescriptionModel model)
    {
        return IsHighlightedDistance(distance, model.PlateauEndDistance, model.MaximumWeightDistance, model.MaxDistance);
    }

    /// <summary>
    /// A distance is highlighted when it is the plateau end, the ceiling distance or the farthest
    /// distance.
    /// </summary>
    private bool IsHighlightedDistance(int distance, int plateauEndDistance, int maximumWeightDistance, int maxDistance)
    {
        return distance == plateauEndDistance
            || distance == maximumWeightDistance
            || distance == maxDistance;
    }
    /// <summary>
    /// The ceiling distance is checked first, so when it coincides with the plateau end or middle
    /// (maxDistance 1), it gets the max style, not the knee style.
    /// </summary>
    private string GetSummaryBadgeClass(int distance, WeightDescriptionModel model)
    {
        var baseClass = "weight-chart-badge";
        if (distance == model.MaximumWeightDistance)
        {
            return baseClass + " weight-chart-badge-max";
        }

        if (distance == model.PlateauEndDistance || distance == model.MiddleDistance)
        {
            return baseClass + " weight-chart-badge-knee";
        }

        return baseClass;
    }

    /// <summary>
    /// The tournament's own count takes priority. A 30- or 70-player tournament shows the max style
    /// rather than the knee style.
    /// </summary>
    private string GetTournamentSizeBadgeClass(int playersCount, TournamentSizeDescriptionModel model)
    {
        var baseClass = "weight-chart-badge";
        if (playersCount == EffectiveTotalPlayers)
        {
            return baseClass + " weight-chart-badge-max";
        }

        if (playersCount == 30 || playersCount == 70)
        {
            return baseClass + " weight-chart-badge-knee";
        }

        return baseClass;
    }
    /// <summary>
    /// Returns true for every point, so it never excludes a point.
    /// </summary>
    private bool IsChartBadgeDistance(WeightPoint point)
    {
        _ = point.Distance;
        return true;
    }

    /// <summary>
    /// Returns SVG text-anchor values so the first label grows rightwards and the last leftwards,
    /// staying inside the canvas.
    /// </summary>
    private string GetAnchor(int distance, int maxDistance)
    {
        return distance == 1
            ? "start"
            : distance == maxDistance
                ? "end"
                : "middle";
    }

    /// <summary>
    /// Invariant culture keeps a dot as the decimal separator, which SVG coordinates require
    /// whatever the user's locale.
    /// </summary>
    private string FormatCoordinate(double value)
    {
        return value.ToString("F1", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Three decimals also act as the equality threshold that BuildYGuides uses to merge guides.
    /// </summary>
    private string FormatWeight(double value)
    {
        return value.ToString("F3", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Chooses the explanatory sentence by farthest distance: one for a single pair, one when the
    /// farthest distance is at most 100 so the weight rises until the end, and one for beyond 100
    /// where the weight stays capped.
    /// </summary>
    private string GetDistanceWeightConstructionDescription(
        WeightDescriptionModel model,
        TournamentSizeDescriptionModel tournamentSizeModel)
    {
        return model.MaxDistance switch
        {
            <= 1 =>
                $"В турнире всего две позиции, поэтому единственная пара сразу получает максимальный вес {1d.ToString("F1", CultureInfo.InvariantCulture)} без промежуточного участка.",
            <= 100 =>
                $"В этом турнире максимальная дистанция {model.MaxDistance} меньше либо равна порогу 100, поэтому после минимального веса на расстоянии 1 формула плавно поднимает значение до 1.000 только к самому дальнему сравнению.",
            _ =>
                $"В этом турнире максимальная дистанция {model.MaxDistance} больше порога 100, поэтому после плавного роста до дистанции 100 формула держит вес на потолке 1.000 для всех ещё более дальних сравнений."
        };
    }

    /// <summary>
    /// A new GUID per component instance keeps the SVG gradient ids unique when several dialogs
    /// render on one page.
    /// </summary>
    private string ChartGradientId { get; } = $"weight-chart-gradient-{Guid.NewGuid():N}";
    private string TournamentSizeChartGradientId { get; } = $"tournament-size-chart-gradient-{Guid.NewGuid():N}";

    /// <summary>
    /// Everything the markup needs for the distance-weight section. Examples are ascending, unique
    /// distances.
    /// </summary>
    private sealed record WeightDescriptionModel(
        int MaxDistance,
        int PlateauEndDistance,
        int MiddleDistance,
        int MaximumWeightDistance,
        double MinimumWeight,
        double MaximumWeight,
        bool HasMinimumPlateau,
        bool HasMaximumPlateau,
        bool HasRisingSegment,
        IReadOnlyList<WeightPoint> Examples,
        WeightChartModel Chart);

    private sealed record TournamentSizeDescriptionModel(
        int ChartMaxPlayers,
        double CurrentValue,
        IReadOnlyList<TournamentSizePoint> SummaryPoints,
        WeightChartModel Chart);

    private sealed record WeightPoint(int Distance, double Weight);

    private sealed record TournamentSizePoint(int PlayersCount, double Value);

    /// <summary>
    /// Render-ready chart data shared by both charts. PointCount lets the markup tell a
    /// single-point chart with an empty area path from a full one.
    /// </summary>
    private sealed record WeightChartModel(
        string PolylinePoints,
        string AreaPath,
        int PointCount,
        IReadOnlyList<WeightGuide> YGuides,
        IReadOnlyList<WeightChartMarker> Markers,
        IReadOnlyList<WeightAxisLabel> XLabels);

    /// <summary>
    /// X and Y are already in SVG canvas units. Distance holds a player count on the size chart.
    /// </summary>
    private sealed record WeightChartPoint(int Distance, double Weight, double X, double Y);

    private sealed record WeightGuide(double Y, string Label);

    private sealed record WeightChartMarker(int Distance, double X, double Y, bool IsHighlighted);

    private sealed record WeightAxisLabel(double X, string Label, string Anchor);
}
