namespace CalnoLix.Models.Queries.CustomTopRatings;

public class CustomTopRatingQuery : PendingQuery
{
}
