namespace CalnoLix.Models.Cache;

/// <summary>
/// Gives the browser-cache key prefix of a server function. Every cache key of a function starts
/// with its prefix, so clearing by prefix clears exactly that function's entries.
/// </summary>
public static class CacheKeyPrefixResolver
{
    private const string Root = "cache[";

    /// <summary>
    /// "cache[{function}]", the name trimmed and lower-cased. The closing bracket ends the name, so
    /// the prefix of "fantasy_get_league" does not match the keys of "fantasy_get_league_teams".
    /// An empty name gives an empty prefix, which callers skip.
    /// </summary>
    public static string Resolve(string functionName)
    {
        if (string.IsNullOrWhiteSpace(functionName))
            return string.Empty;

        return Root + functionName.Trim().ToLowerInvariant() + "]";
    }
}
