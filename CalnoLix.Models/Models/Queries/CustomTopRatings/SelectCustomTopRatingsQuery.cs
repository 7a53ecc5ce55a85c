namespace CalnoLix.Models.Queries.CustomTopRatings;

public class SelectCustomTopRatingsQuery : IQuery
{
}
