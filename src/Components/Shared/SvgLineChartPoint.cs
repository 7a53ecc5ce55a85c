/*
 * Immutable line chart point; GamesCount is zero when it is omitted.
 */
namespace CalnoLix.WebUI.Components.Shared;
public sealed record SvgLineChartPoint(DateTime Date, double Value, int GamesCount = 0);
