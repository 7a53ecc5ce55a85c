namespace CalnoLix.Models.QueryResults;

public class GetPlayerEloRegionQueryResult
{
}
