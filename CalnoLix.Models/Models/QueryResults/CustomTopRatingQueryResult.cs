namespace CalnoLix.Models.QueryResults;

public class CustomTopRatingQueryResult : PendingQueryResult
{
}
