/*
 * Builds a left sidebar with a scoreboard of four labelled stats read from the base class,
 * followed by a fixed list of three daily contracts, two of them marked completed. Section headers
 * and labels go in as constant markup, while the stat values are added as content and are
 * therefore HTML-encoded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public class LeftSidebarComponent : LeftSidebarComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // This root div stays open until the final CloseElement; the scoreboard and contracts
        // sections are its two children.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "left-sidebar");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "scoreboard-section");
        // AddMarkupContent inserts the string as parsed HTML rather than encoded text, so any edit
        // to it must stay well-formed markup.
        builder.AddMarkupContent(4,
            "<div class=\"section-header\"><span class=\"header-icon\">🏆</span> " +
            "<span class=\"header-text\">TOP SCOREBOARD</span></div>");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "stats-container");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "stat-item");
        builder.AddMarkupContent(9, "<span class=\"stat-label\">WINS AS MAFIA:</span> ");
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "stat-value");
        // Mafia wins and win rate share one span and render as "wins / rate%", e.g. 12 / 48%.
        builder.AddContent(12, WinsAsMafia);
        builder.AddContent(13, " / ");
        builder.AddContent(14, WinRate);
        builder.AddContent(15, "%");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "stat-item");
        builder.AddMarkupContent(18, "<span class=\"stat-label\">WINRATE:</span> ");
        builder.OpenElement(19, "span");
        builder.AddAttribute(20, "class", "stat-value");
        builder.AddContent(21, WinRate);
        builder.AddContent(22, "%");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "stat-item");
        builder.AddMarkupContent(25, "<span class=\"stat-label\">TOTAL SCORE:</span> ");
        builder.OpenElement(26, "span");
        builder.AddAttribute(27, "class", "stat-value gold-text");
        // N0 rounds away decimals and groups thousands with the current culture's separator, e.g.
        // 1234567 shows as 1,234,567 under en-US.
        builder.AddContent(28, TotalScore.ToString("N0"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "stat-item");
        builder.AddMarkupContent(31, "<span class=\"stat-label\">GLOBAL RANK:</span> ");
        builder.OpenElement(32, "span");
        builder.AddAttribute(33, "class", "stat-value rank-text");
        builder.AddContent(34, "#");
        builder.AddContent(35, GlobalRank);
        builder.CloseElement();
        builder.CloseElement();

        // These two closes end stats-container and then scoreboard-section, in that order.
        builder.CloseElement();
        builder.CloseElement();

        // The contracts block is a single constant markup frame, so its items and their completed
        // states never change between renders; the empty circle marks the one item not completed.
        builder.AddMarkupContent(36,
            "<div class=\"contracts-section\">" +
            "<div class=\"section-header\"><span class=\"header-icon\">📋</span> " +
            "<span class=\"header-text\">DAILY CONTRACTS</span></div>" +
            "<div class=\"contracts-list\">" +
            "<div class=\"contract-item completed\"><span class=\"checkmark\">✓</span> " +
            "<span class=\"contract-text\">Win 3 games as Mafia</span></div>" +
            "<div class=\"contract-item completed\"><span class=\"checkmark\">✓</span> " +
            "<span class=\"contract-text\">Score 500+ points</span></div>" +
            "<div class=\"contract-item\"><span class=\"checkmark empty\">○</span> " +
            "<span class=\"contract-text\">Complete tournament</span></div>" +
            "</div></div>");

        // Closes the left-sidebar root div.
        builder.CloseElement();
    }
}
