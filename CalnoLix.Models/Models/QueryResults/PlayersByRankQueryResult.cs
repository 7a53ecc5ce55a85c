namespace CalnoLix.Models.QueryResults;

public class PlayersByRankQueryResult
{
}
