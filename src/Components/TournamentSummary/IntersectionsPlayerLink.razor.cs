/*
 * Renders one player as a link, opened in a new tab, to that player's general statistics page,
 * with an avatar and, if ShowPlayerName is set, the name. The markup is built by hand in
 * BuildRenderTree from the three parameters. PlayerName and PlayerInitial supply fallbacks for a
 * missing name. IsColumnLayout only switches the outer CSS class.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Components.TournamentSummary;

public class IntersectionsPlayerLink : ComponentBase
{
    [Parameter] public MafiaPlayerInfoDto? Player { get; set; }
    [Parameter] public bool ShowPlayerName { get; set; }
    [Parameter] public bool IsColumnLayout { get; set; }

    /// <summary>
    /// With a blank name this falls back to "#" plus the id, so id 42 gives "#42". A null Player
    /// gives "#" alone.
    /// </summary>
    private string PlayerName
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(Player?.Name))
            {
                return Player.Name;
            }

            return $"#{Player?.PlayerId}";
        }
    }

    /// <summary>
    /// The whitespace check guarantees Trim leaves at least one character, so indexing [0] cannot
    /// fail. For example, " anna" gives "A".
    /// </summary>
    private string PlayerInitial
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(Player?.Name))
            {
                return Player.Name.Trim()[0].ToString().ToUpperInvariant();
            }

            return "?";
        }
    }

    /// <summary>
    /// A null Player passes null to the route builder.
    /// </summary>
    private string PlayerUrl => PageRoutes.BuildPlayerGeneralStatisticsUrl(Player?.PlayerId.ToString());

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var layoutClass = IsColumnLayout ? "ts-player-link-column" : "ts-player-link-row";

        // Each branch has its own sequence numbers, so the diff can tell the image from the letter
        // badge.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ts-player-link " + layoutClass);

        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "class", "ts-player-link-anchor");
        builder.AddAttribute(4, "href", PlayerUrl);
        builder.AddAttribute(5, "target", "_blank");
        builder.AddAttribute(6, "rel", "noopener noreferrer");

        var avatarUrl = Player?.AvatarUrl;
        if (!string.IsNullOrWhiteSpace(avatarUrl))
        {
            builder.OpenElement(7, "img");
            builder.AddAttribute(8, "class", "ts-player-link-avatar");
            builder.AddAttribute(9, "src", avatarUrl);
            builder.AddAttribute(10, "alt", PlayerName);
            builder.AddAttribute(11, "loading", "lazy");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "ts-player-link-avatar ts-player-link-avatar-fallback");
            builder.AddAttribute(14, "aria-hidden", "true");
            builder.AddContent(15, PlayerInitial);
            builder.CloseElement();
        }

        if (ShowPlayerName)
        {
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "ts-player-link-name");
            builder.AddContent(18, PlayerName);
            builder.CloseElement();
        }

        // Closes the anchor, then the outer div, in reverse order of opening.
        builder.CloseElement();
        builder.CloseElement();
    }
}
