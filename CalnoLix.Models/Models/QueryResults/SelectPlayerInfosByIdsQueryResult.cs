namespace CalnoLix.Models.QueryResults;

public class SelectPlayerInfosByIdsQueryResult
{
}
