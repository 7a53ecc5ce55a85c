using System.Text.RegularExpressions;

namespace CalnoLix.WebUI.Components.Common;

public static partial class YoutubeHelpers
{
    /// <summary>
    /// The 11-character video id from any common YouTube link (watch?v=, youtu.be/, embed/,
    /// shorts/, live/, v/), or a bare id; an empty string when none is found.
    /// </summary>
    public static string ExtractYouTubeVideoId(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return string.Empty;

        var text = url.Trim();
        if (BareIdRegex().IsMatch(text))
            return text;

        var match = VideoIdRegex().Match(text);
        return match.Success ? match.Groups["id"].Value : string.Empty;
    }

    [GeneratedRegex(@"^[A-Za-z0-9_-]{11}$")]
    private static partial Regex BareIdRegex();

    [GeneratedRegex(@"(?:youtu\.be/|[?&]v=|/(?:embed|shorts|live|v)/)(?<id>[A-Za-z0-9_-]{11})", RegexOptions.IgnoreCase)]
    private static partial Regex VideoIdRegex();
}
