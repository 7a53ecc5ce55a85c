/*
 * Formats a fantasy card's description text and turns it into HTML markup with colored keywords.
 * BuildDescriptionText puts the point count and its plural word in front of the description.
 * BuildDescriptionMarkup HTML-encodes the text and then wraps regex matches in colored spans.
 */
using CalnoLix.Models;
using Microsoft.AspNetCore.Components;
using System.Net;

namespace CalnoLix.WebUI.Components.FantasyLeague;

internal static class FantasyCardDescriptionFormatter
{
    /// <summary>
    /// Returns an empty string when the description is blank, even if points is non-zero. Otherwise
    /// points is formatted with no decimals, so 5 with description "x" gives "5 &lt;word&gt; x".
    /// </summary>
    public static string BuildDescriptionText(decimal points, string description)
    {
        if (string.IsNullOrWhiteSpace(description))
            return string.Empty;

        return $"{points:F0} {FantasyEventsHelper.PluralizePointsWord(points)} {description}";
    }

    public static MarkupString BuildDescriptionMarkup(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return new MarkupString(string.Empty);

        // Encoding comes first, so the only raw markup in the result is the spans added below. The
        // regexes therefore run on the encoded text.
        var encodedText = WebUtility.HtmlEncode(text);
        // Each pass works on the output of the previous one, so later regexes also see the span
        // tags already inserted. The order of passes matters, and each pass wraps its capture
        // group 1.
        var highlightedText = FantasyArtifactKeywordRegexProvider.RedRegex.Replace(encodedText, "<span class=\"artifact-keyword-red\">$1</span>");
        highlightedText = FantasyArtifactKeywordRegexProvider.YellowRegex.Replace(highlightedText, "<span class=\"artifact-keyword-yellow\">$1</span>");
        highlightedText = FantasyArtifactKeywordRegexProvider.BlackRegex.Replace(highlightedText, "<span class=\"artifact-keyword-black\">$1</span>");
        highlightedText = FantasyArtifactKeywordRegexProvider.BlueRegex.Replace(highlightedText, "<span class=\"artifact-keyword-blue\">$1</span>");
        highlightedText = FantasyArtifactKeywordRegexProvider.GreenRegex.Replace(highlightedText, "<span class=\"artifact-keyword-green\">$1</span>");
        highlightedText = FantasyArtifactKeywordRegexProvider.PurpleRegex.Replace(highlightedText, "<span class=\"artifact-keyword-purple\">$1</span>");

        return new MarkupString(highlightedText);
    }
}
