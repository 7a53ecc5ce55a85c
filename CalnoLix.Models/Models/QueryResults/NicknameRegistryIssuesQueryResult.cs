namespace CalnoLix.Models.QueryResults;

public class NicknameRegistryIssuesQueryResult
{
}
