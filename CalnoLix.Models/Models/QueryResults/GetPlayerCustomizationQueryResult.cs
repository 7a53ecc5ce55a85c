namespace CalnoLix.Models.QueryResults;

public class GetPlayerCustomizationQueryResult
{
}
