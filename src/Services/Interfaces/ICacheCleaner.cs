namespace CalnoLix.WebUI.Services.Interfaces;

public interface ICacheCleaner
{
    Task CleanOutdatedCacheAsync();

    Task ClearCacheAsync();

    /// <summary>
    /// Takes a single prefix. ResetAllStartingWithAnyAsync covers several prefixes in one call.
    /// </summary>
    Task ResetAllStartingWithAsync(string prefix);

    /// <summary>
    /// Clears cache rows whose key starts with ANY of the given prefixes.
    /// </summary>
    Task ResetAllStartingWithAnyAsync(IReadOnlyCollection<string> prefixes);
}
