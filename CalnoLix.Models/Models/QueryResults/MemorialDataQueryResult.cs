namespace CalnoLix.Models.QueryResults;

public class MemorialDataQueryResult
{
}
