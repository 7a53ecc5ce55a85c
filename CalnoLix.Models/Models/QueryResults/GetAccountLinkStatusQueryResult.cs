namespace CalnoLix.Models.QueryResults;

public class GetAccountLinkStatusQueryResult
{
}
