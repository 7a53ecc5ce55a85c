namespace CalnoLix.Models.Queries.Elo;

/// <summary>The log records of the given team members.</summary>
public class SelectLeagueLogRecordsQuery : IQuery
{
    public SelectLeagueLogRecordsQuery()
    {
    }

    public SelectLeagueLogRecordsQuery(int[] memberIds) => MemberIds = memberIds;

    public int[] MemberIds { get; set; } = [];
}
