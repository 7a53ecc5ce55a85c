/*
 * Immutable selection of a date window, paired with its index.
 */
namespace CalnoLix.WebUI.Components.Shared;

public sealed record SvgLineChartWindowSelection(DateTime StartDate, DateTime EndDate, int Index);
