namespace CalnoLix.Models.QueryResults;

public class GetPlayerMainEloRatingsQueryResult
{
}
