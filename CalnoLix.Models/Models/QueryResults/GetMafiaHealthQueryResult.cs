namespace CalnoLix.Models.QueryResults;

public class GetMafiaHealthQueryResult
{
    public class RetentionRecord
    {
    }
}
