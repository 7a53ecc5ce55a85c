namespace CalnoLix.Models.Queries;

/// <summary>
/// Players who have stopped playing, at most Count of them.
/// </summary>
public class MemorialDataQuery : IQuery
{
    public MemorialDataQuery()
    {
    }

    public MemorialDataQuery(int count)
    {
        Count = count;
    }

    public int Count { get; set; }
}
