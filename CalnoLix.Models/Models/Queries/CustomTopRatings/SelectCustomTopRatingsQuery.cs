namespace CalnoLix.Models.Queries.CustomTopRatings;

/// <summary>Lists the saved custom TOP ratings.</summary>
public class SelectCustomTopRatingsQuery : IQuery
{
}
