namespace CalnoLix.Models;

/// <summary>Addresses of the share cards the server renders for a result (kind + session id).</summary>
public static class ShareImages
{
    /// <summary>
    /// Relative path of a share card, e.g. "share/tierlist/42" or, with a name for the card's
    /// caption, "share/tierlist/42?name=My%20list".
    /// </summary>
    public static string BuildPath(string kind, int sessionId, string? name = null)
    {
        var path = $"share/{Uri.EscapeDataString(kind.Trim().ToLowerInvariant())}/{sessionId}";
        return string.IsNullOrWhiteSpace(name)
            ? path
            : $"{path}?name={Uri.EscapeDataString(name.Trim())}";
    }
}
