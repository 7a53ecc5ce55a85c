using CalnoLix.Models.Queries.CustomTopRatings;

namespace CalnoLix.Models.DTOs.CustomTopRatings;

/// <summary>A saved custom TOP rating in the list page.</summary>
public class CustomTopRatingListItemDto
{
    public CustomTopRatingCategory Category { get; set; }

    /// <summary>Null for an old entry whose query can no longer be read.</summary>
    public CustomTopRatingQuery? Query { get; set; }

    public string Title { get; set; } = string.Empty;

    public string? Summary { get; set; }

    public int TimesUsed { get; set; }

    public DateTime? CreatedAtUtc { get; set; }
}
