/*
 * Dated chart marker; Color falls back to a fixed hex value when unset.
 */
namespace CalnoLix.WebUI.Components.Shared;

public class PointAnnotation
{
    public DateTime Date { get; set; }
    public string? Text { get; set; }
    public string Color { get; set; } = "#FF4560";
    public int Value { get; set; }
    public bool Top3 { get; set; }
}
