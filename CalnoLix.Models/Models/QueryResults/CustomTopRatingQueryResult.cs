using CalnoLix.Models.DTOs.CustomTopRatings;
using CalnoLix.Models.Queries.CustomTopRatings;

namespace CalnoLix.Models.QueryResults;

public class CustomTopRatingQueryResult : PendingQueryResult
{
    /// <summary>The query as the server stored it (with its author); null if the server sent none.</summary>
    public CustomTopRatingQuery? Query { get; set; }

    public string? Title { get; set; }

    public string? Summary { get; set; }

    public string? AuthorUserEmail { get; set; }

    /// <summary>How many times the rating has been opened.</summary>
    public int TimesUsed { get; set; }

    /// <summary>Explanation for a failed, premium-only or over-limit result.</summary>
    public string? Message { get; set; }

    /// <summary>Headers of the metric columns, in the order of each row's Metrics.</summary>
    public List<CustomTopRatingColumnDto> Columns { get; set; } = new();

    public List<CustomTopRatingRowDto> Rows { get; set; } = new();
}
