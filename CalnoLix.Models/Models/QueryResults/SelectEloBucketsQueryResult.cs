namespace CalnoLix.Models.QueryResults;

public class SelectEloBucketsQueryResult
{
}
