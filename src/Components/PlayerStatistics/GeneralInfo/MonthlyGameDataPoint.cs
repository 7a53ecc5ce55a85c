/*
 * One point of a monthly chart, with an optional count and annotation.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public class MonthlyGameDataPoint
{
    public DateTime Date { get; set; }
    public int? Value { get; set; }
    public string? AnnotationText { get; set; }
    public string? AnnotationColor { get; set; }

    /// <summary>
    /// Only non-empty text counts; a color alone doesn't.
    /// </summary>
    public bool HasAnnotation => !string.IsNullOrEmpty(AnnotationText);
}
