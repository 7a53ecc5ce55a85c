namespace CalnoLix.Models.DTOs.CustomTopRatings;

public class CustomTopRatingColumnDto
{
    /// <summary>Metric name, as in CustomTopRatingMetric.</summary>
    public string Key { get; set; } = string.Empty;

    public string Label { get; set; } = string.Empty;
}
