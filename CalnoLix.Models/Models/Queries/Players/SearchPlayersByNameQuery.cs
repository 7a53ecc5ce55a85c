namespace CalnoLix.Models.Queries.Players;

/// <summary>
/// Players whose name contains Name, at most Count of them.
/// </summary>
public class SearchPlayersByNameQuery : IQuery
{
    public SearchPlayersByNameQuery()
    {
    }

    public SearchPlayersByNameQuery(string name, int count, bool onlyMainAccounts)
    {
        Name = name;
        Count = count;
        OnlyMainAccounts = onlyMainAccounts;
    }

    public string Name { get; set; } = string.Empty;
    public int Count { get; set; }

    /// <summary>
    /// Returns one entry per player (the main account) instead of every organisation account.
    /// </summary>
    public bool OnlyMainAccounts { get; set; }
}
