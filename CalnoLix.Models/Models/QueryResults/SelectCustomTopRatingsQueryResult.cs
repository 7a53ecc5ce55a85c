namespace CalnoLix.Models.QueryResults;

public class SelectCustomTopRatingsQueryResult
{
}
