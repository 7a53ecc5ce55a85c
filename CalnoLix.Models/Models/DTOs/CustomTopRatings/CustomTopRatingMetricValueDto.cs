namespace CalnoLix.Models.DTOs.CustomTopRatings;

public class CustomTopRatingMetricValueDto
{
    public string Key { get; set; } = string.Empty;

    /// <summary>The value formatted for display, e.g. "63.5%".</summary>
    public string DisplayValue { get; set; } = string.Empty;
}
