/*
 * Plain annotation holder whose properties are all nullable, so unset values stay null.
 */
namespace CalnoLix.WebUI.Components.Shared;

public class ChartAnnotation
{
    public int? Index { get; set; }
    public DateTime? Date { get; set; }
    public string? Text { get; set; }
    public string? Color { get; set; }
    public double? YValue { get; set; }
}
