namespace CalnoLix.Models.Queries.NicknameRegistry;

/// <summary>
/// Open nickname registry issues; null filters mean all players and all issue types.
/// </summary>
public class SelectNicknameRegistryIssuesQuery : IQuery
{
    public SelectNicknameRegistryIssuesQuery()
    {
    }

    public SelectNicknameRegistryIssuesQuery(int? playerId, NicknameRegistryIssueType? issueType)
    {
        PlayerId = playerId;
        IssueType = issueType;
    }

    public int? PlayerId { get; set; }
    public NicknameRegistryIssueType? IssueType { get; set; }
}
