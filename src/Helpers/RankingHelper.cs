using System.Globalization;
using CalnoLix.Models.DTOs.GlobalStatistics;

namespace CalnoLix.WebUI.Helpers;

/// <summary>
/// Places a value among the global percentile thresholds (Top1 = the value the best 1% reach, ...,
/// Top90 = the value 90% reach) and turns the result into a percentile (0-100, higher is better),
/// a "Топ N%" text, a colour, and an Elo rank L, S, A, B, C, D, E, F (one rank per threshold band).
/// </summary>
public static class RankingHelper
{
    public const string ColorRedRankingString = "rgb(220, 53, 69)";
    public const string ColorYellowRankingString = "rgb(255, 193, 7)";
    public const string ColorGreenRankingString = "rgb(25, 135, 84)";

    private const string UnrankedText = "—";

    /// <summary>
    /// Each threshold key and the percentile a value equal to it reaches.
    /// </summary>
    private static readonly (GlobalStatisticsTopEnum Key, double Percentile)[] Anchors =
    [
        (GlobalStatisticsTopEnum.Top1, 99),
        (GlobalStatisticsTopEnum.Top5, 95),
        (GlobalStatisticsTopEnum.Top10, 90),
        (GlobalStatisticsTopEnum.Top25, 75),
        (GlobalStatisticsTopEnum.Top50, 50),
        (GlobalStatisticsTopEnum.Top75, 25),
        (GlobalStatisticsTopEnum.Top90, 10)
    ];

    /// <summary>
    /// Highest rank first; a rank is reached when the value reaches its threshold key. F has no
    /// threshold: it is everything below Top90, and its sample players sit under Top100.
    /// </summary>
    private static readonly RankDefinition[] Ranks =
    [
        new("L", "Legendary", GlobalStatisticsTopEnum.Top1, "топ 1%"),
        new("S", "Superior", GlobalStatisticsTopEnum.Top5, "топ 5%"),
        new("A", "A Rank", GlobalStatisticsTopEnum.Top10, "топ 10%"),
        new("B", "B Rank", GlobalStatisticsTopEnum.Top25, "топ 25%"),
        new("C", "C Rank", GlobalStatisticsTopEnum.Top50, "топ 50%"),
        new("D", "D Rank", GlobalStatisticsTopEnum.Top75, "топ 75%"),
        new("E", "E Rank", GlobalStatisticsTopEnum.Top90, "топ 90%"),
        new("F", "F Rank", GlobalStatisticsTopEnum.Top100, "остальные")
    ];

    public class RankPrincipleLine
    {
        public string Id { get; set; } = string.Empty;

        public string Text { get; set; } = string.Empty;
    }

    private sealed record RankDefinition(string Id, string Name, GlobalStatisticsTopEnum Key, string Share);

    /// <summary>
    /// Piecewise-linear percentile between the thresholds present in stats. Works whichever way the
    /// thresholds run (Top1 above Top90 for "more is better", below it for "less is better").
    /// Outside the outermost thresholds the nearest segment's slope is continued, capped at 0 and 100.
    /// Returns 0 when stats has no thresholds.
    /// </summary>
    public static double GetInterpolatedPercentile<TNumber>(TNumber value, Dictionary<GlobalStatisticsTopEnum, TNumber>? stats)
        where TNumber : struct, IConvertible
    {
        var points = GetPoints(stats);
        if (points.Count == 0)
            return 0;

        double x = ToDouble(value);
        if (points.Count == 1)
        {
            // A single threshold only tells whether the value reaches it.
            return x >= points[0].Value ? points[0].Percentile : Math.Max(0, points[0].Percentile - 1);
        }

        // Points are ordered by percentile ascending; the value axis may run either way.
        for (int i = 0; i < points.Count - 1; i++)
        {
            var (v1, p1) = points[i];
            var (v2, p2) = points[i + 1];
            if (IsBetween(x, v1, v2))
                return Interpolate(x, v1, p1, v2, p2);
        }

        bool ascending = points[^1].Value >= points[0].Value;
        bool belowLowest = ascending ? x < points[0].Value : x > points[0].Value;
        if (belowLowest)
        {
            var (v1, p1) = points[0];
            var (v2, p2) = points[1];
            return Math.Clamp(Interpolate(x, v1, p1, v2, p2), 0, p1);
        }
        else
        {
            var (v1, p1) = points[^2];
            var (v2, p2) = points[^1];
            return Math.Clamp(Interpolate(x, v1, p1, v2, p2), p2, 100);
        }
    }

    /// <summary>
    /// "Топ N%" for the value's interpolated percentile, or "—" without thresholds.
    /// </summary>
    public static string GetInterpolatedRankingText<TNumber>(TNumber value, Dictionary<GlobalStatisticsTopEnum, TNumber>? stats)
        where TNumber : struct, IConvertible
    {
        if (GetPoints(stats).Count == 0)
            return UnrankedText;

        return FormatTop(GetInterpolatedPercentile(value, stats));
    }

    /// <summary>
    /// The percentile as a 0-100 progress bar value.
    /// </summary>
    public static double GetInterpolatedProgressValue<TNumber>(TNumber value, Dictionary<GlobalStatisticsTopEnum, TNumber>? stats)
        where TNumber : struct, IConvertible
        => GetInterpolatedPercentile(value, stats);

    /// <summary>
    /// Blends the two colour stops around the value's percentile. Stop thresholds may be fractions
    /// (0-1) or percentiles (0-100); colours may be "rgb(r, g, b)", "rgb(r g b)" or "#rrggbb" (a colour
    /// that does not parse is used as is, from the nearest stop below).
    /// </summary>
    public static string GetInterpolatedColor<TNumber>(
        TNumber value,
        Dictionary<GlobalStatisticsTopEnum, TNumber>? stats,
        List<(double Threshold, string Color)> colorStops)
        where TNumber : struct, IConvertible
    {
        if (colorStops is null || colorStops.Count == 0)
            return "inherit";
        if (GetPoints(stats).Count == 0)
            return "inherit";

        var stops = colorStops.OrderBy(s => s.Threshold).ToList();
        bool fractionScale = stops[^1].Threshold <= 1.0;
        double position = GetInterpolatedPercentile(value, stats) / (fractionScale ? 100.0 : 1.0);

        if (position <= stops[0].Threshold)
            return stops[0].Color;
        if (position >= stops[^1].Threshold)
            return stops[^1].Color;

        for (int i = 0; i < stops.Count - 1; i++)
        {
            var low = stops[i];
            var high = stops[i + 1];
            if (position < low.Threshold || position > high.Threshold)
                continue;

            if (!TryParseColor(low.Color, out var c1) || !TryParseColor(high.Color, out var c2))
                return low.Color;

            double t = high.Threshold > low.Threshold ? (position - low.Threshold) / (high.Threshold - low.Threshold) : 0;
            int r = (int)Math.Round(c1.R + (c2.R - c1.R) * t);
            int g = (int)Math.Round(c1.G + (c2.G - c1.G) * t);
            int b = (int)Math.Round(c1.B + (c2.B - c1.B) * t);
            return $"rgb({r}, {g}, {b})";
        }

        return stops[^1].Color;
    }

    public static string GetRankCssClass(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
    {
        var rank = FindRank(elo, stats);
        return rank is null ? "rank--unranked" : "rank--" + rank.Id.ToLowerInvariant();
    }

    public static string GetRankLetter(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
        => FindRank(elo, stats)?.Id ?? UnrankedText;

    public static string GetRankId(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
        => FindRank(elo, stats)?.Id ?? string.Empty;

    public static string GetRankName(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
        => FindRank(elo, stats)?.Name ?? "Без ранга";

    public static string GetRankIconPath(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
    {
        var rank = FindRank(elo, stats);
        return rank is null ? "/icons/ranks/rank-unranked.svg" : $"/icons/ranks/rank-{rank.Id.ToLowerInvariant()}.svg";
    }

    /// <summary>
    /// "Топ N%" by the Elo's interpolated percentile, or "—" when unrated.
    /// </summary>
    public static string GetTopText(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
    {
        if (elo is null || GetPoints(stats).Count == 0)
            return UnrankedText;

        return FormatTop(GetInterpolatedPercentile((double)elo.Value, stats));
    }

    /// <summary>
    /// The id of the line (rank letter) the Elo falls in; null when unrated.
    /// </summary>
    public static string? GetRankPrincipleActiveLineId(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
        => FindRank(elo, stats)?.Id;

    /// <summary>
    /// One line per rank whose band the thresholds define, highest first, e.g.
    /// "L — Legendary: от 1850 (топ 1%)". Empty without thresholds.
    /// </summary>
    public static IReadOnlyList<RankPrincipleLine> GetRankPrincipleLines(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
    {
        if (stats is null || stats.Count == 0)
            return Array.Empty<RankPrincipleLine>();

        var lines = new List<RankPrincipleLine>();
        double? lowestThreshold = null;
        foreach (var rank in Ranks)
        {
            if (rank.Key == GlobalStatisticsTopEnum.Top100)
            {
                if (lowestThreshold is not null)
                {
                    lines.Add(new RankPrincipleLine
                    {
                        Id = rank.Id,
                        Text = $"{rank.Id} — {rank.Name}: ниже {FormatNumber(lowestThreshold.Value)} ({rank.Share})"
                    });
                }
                continue;
            }

            if (!stats.TryGetValue(rank.Key, out var threshold))
                continue;

            lowestThreshold = threshold;
            lines.Add(new RankPrincipleLine
            {
                Id = rank.Id,
                Text = $"{rank.Id} — {rank.Name}: от {FormatNumber(threshold)} ({rank.Share})"
            });
        }

        return lines;
    }

    /// <summary>
    /// Maps a rank line id (L ... F) to the percentile key its sample players are stored under.
    /// </summary>
    public static GlobalStatisticsTopEnum? TryGetRankPercentile(string lineId)
    {
        foreach (var rank in Ranks)
        {
            if (string.Equals(rank.Id, lineId, StringComparison.Ordinal))
                return rank.Key;
        }

        return null;
    }

    /// <summary>
    /// The highest rank whose threshold the Elo reaches; F when it reaches none; null when there
    /// is no Elo or no threshold.
    /// </summary>
    private static RankDefinition? FindRank(decimal? elo, Dictionary<GlobalStatisticsTopEnum, double>? stats)
    {
        if (elo is null || stats is null)
            return null;

        double value = (double)elo.Value;
        bool anyThreshold = false;
        foreach (var rank in Ranks)
        {
            if (rank.Key == GlobalStatisticsTopEnum.Top100)
                return anyThreshold ? rank : null;

            if (!stats.TryGetValue(rank.Key, out var threshold))
                continue;

            anyThreshold = true;
            if (value >= threshold)
                return rank;
        }

        return null;
    }

    private static List<(double Value, double Percentile)> GetPoints<TNumber>(Dictionary<GlobalStatisticsTopEnum, TNumber>? stats)
        where TNumber : struct, IConvertible
    {
        var points = new List<(double Value, double Percentile)>();
        if (stats is null)
            return points;

        // Ascending by percentile.
        for (int i = Anchors.Length - 1; i >= 0; i--)
        {
            if (stats.TryGetValue(Anchors[i].Key, out var threshold))
                points.Add((ToDouble(threshold), Anchors[i].Percentile));
        }

        return points;
    }

    private static bool IsBetween(double x, double a, double b)
        => a <= b ? x >= a && x <= b : x <= a && x >= b;

    private static double Interpolate(double x, double v1, double p1, double v2, double p2)
    {
        if (v2 == v1)
            return Math.Max(p1, p2);

        return p1 + (x - v1) * (p2 - p1) / (v2 - v1);
    }

    private static string FormatTop(double percentile)
    {
        double top = Math.Clamp(Math.Round(100 - percentile), 1, 100);
        return $"Топ {top.ToString("0", CultureInfo.InvariantCulture)}%";
    }

    private static string FormatNumber(double value)
        => value.ToString("0.##", CultureInfo.InvariantCulture);

    private static double ToDouble<TNumber>(TNumber value) where TNumber : struct, IConvertible
        => value.ToDouble(CultureInfo.InvariantCulture);

    private static bool TryParseColor(string color, out (double R, double G, double B) rgb)
    {
        rgb = default;
        if (string.IsNullOrWhiteSpace(color))
            return false;

        var text = color.Trim();
        if (text.StartsWith('#') && text.Length == 7)
        {
            if (int.TryParse(text.AsSpan(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int hex))
            {
                rgb = ((hex >> 16) & 0xFF, (hex >> 8) & 0xFF, hex & 0xFF);
                return true;
            }
            return false;
        }

        if (!text.StartsWith("rgb(", StringComparison.OrdinalIgnoreCase) || !text.EndsWith(')'))
            return false;

        var parts = text[4..^1].Split([',', ' '], StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 3)
            return false;

        if (double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var r)
            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var g)
            && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var b))
        {
            rgb = (r, g, b);
            return true;
        }

        return false;
    }
}
