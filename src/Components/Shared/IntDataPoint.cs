/*
 * Index-keyed chart value with optional tooltip texts; TooltipItems starts as an empty list, not
 * null.
 */
namespace CalnoLix.WebUI.Components.Shared;

public class IntDataPoint
{
    public int Index { get; set; }
    public int? Value { get; set; }
    public string? TooltipHeader { get; set; }
    public string? TooltipValueLabel { get; set; }
    public string? TooltipItemsHeader { get; set; }
    public List<string> TooltipItems { get; set; } = [];
}
