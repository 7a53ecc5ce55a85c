using CalnoLix.Models.Queries.CustomTopRatings;

namespace CalnoLix.Models.Commands;

/// <summary>Deletes a saved custom TOP rating; allowed to its author and admins.</summary>
public class DeleteCustomTopRatingCacheCommand : ICommand
{
    public CustomTopRatingQuery Query { get; set; } = new();
}
