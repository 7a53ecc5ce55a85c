using System.Text.RegularExpressions;

namespace CalnoLix.Models;

/// <summary>
/// Keywords that artifact and advisor descriptions colour, one pattern per colour; group 1 is the
/// keyword. Each matches whole Cyrillic words only (case-insensitive), so running one pattern over
/// text that already holds the spans of another never touches the Latin markup.
/// </summary>
public static partial class FantasyArtifactKeywordRegexProvider
{
    private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

    /// <summary>The citizens' (red) side: красный, мирный, горожанин.</summary>
    [GeneratedRegex(@"(?<!\p{L})((?:красн|мирн|горожан)\p{L}*)", Options)]
    public static partial Regex RedRegex { get; }

    /// <summary>The mafia's (black) side: чёрный/черный, мафия, дон.</summary>
    [GeneratedRegex(@"(?<!\p{L})((?:ч[её]рн|мафи)\p{L}*|дон(?:а|у|ом|е)?(?!\p{L}))", Options)]
    public static partial Regex BlackRegex { get; }

    /// <summary>The sheriff.</summary>
    [GeneratedRegex(@"(?<!\p{L})(шериф\p{L}*)", Options)]
    public static partial Regex YellowRegex { get; }

    /// <summary>Additional points: доп, допы, дополнительные баллы.</summary>
    [GeneratedRegex(@"(?<!\p{L})(доп\p{L}*)", Options)]
    public static partial Regex BlueRegex { get; }

    /// <summary>Wins: победа, побеждать, выигрыш.</summary>
    [GeneratedRegex(@"(?<!\p{L})((?:побед|побежд|выигр)\p{L}*)", Options)]
    public static partial Regex GreenRegex { get; }

    /// <summary>The first-killed player and his best move: первый убиенный, ПУ, лучший ход, ЛХ.</summary>
    [GeneratedRegex(@"(?<!\p{L})((?:первоубиенн|убиенн|убит)\p{L}*|ПУ(?!\p{L})|ЛХ(?!\p{L})|лучш\p{L}*\s+ход\p{L}*)", Options)]
    public static partial Regex PurpleRegex { get; }
}
