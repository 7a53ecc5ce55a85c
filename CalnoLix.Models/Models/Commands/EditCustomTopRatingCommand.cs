using CalnoLix.Models.Queries.CustomTopRatings;

namespace CalnoLix.Models.Commands;

/// <summary>Replaces a saved custom TOP rating's query; allowed to its author and admins.</summary>
public class EditCustomTopRatingCommand : ICommand
{
    public CustomTopRatingQuery SourceQuery { get; set; } = new();

    public CustomTopRatingQuery EditedQuery { get; set; } = new();
}
