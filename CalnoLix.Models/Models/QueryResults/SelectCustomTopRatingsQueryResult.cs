/*
 * Holds the custom top rating list items, starting as an empty list.
 */
using CalnoLix.Models.DTOs.CustomTopRatings;

namespace CalnoLix.Models.QueryResults;

public class SelectCustomTopRatingsQueryResult
{
    public List<CustomTopRatingListItemDto> Items { get; set; } = new();
}
