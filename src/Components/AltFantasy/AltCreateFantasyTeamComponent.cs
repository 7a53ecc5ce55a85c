/*
 * Hand-builds a Blazor render tree for a fantasy team screen. It has a top bar with team name,
 * owner title, coins and crystals. Below it are three columns: scoreboard and daily contracts on
 * the left, squad slot cards and coaches in the center, and a filtered deck and artifact bids on
 * the right. All data, filter flags, setters and lookup helpers come from the base class, which
 * BuildRenderTree only reads. The toggle buttons call the setters, and the filtered lists are
 * fetched again on each render. Two private helpers emit small elements using a fixed run of
 * sequence numbers each.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.WebUI.Components.FantasyLeague;
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.AltFantasy;

public class AltCreateFantasyTeamComponent : AltCreateFantasyTeamComponentBase
{
    /// <summary>
    /// Sequence numbers are fixed literals rather than a running counter, so Blazor's diff can
    /// match each code position across renders. Each literal is used once, and they ascend along
    /// the code. Inside a loop the same numbers repeat every iteration. Every OpenElement needs its
    /// matching CloseElement, or the tree shape breaks.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "alt-create-team-root");

        // TOP RESOURCE BAR
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "team-resource-bar d-flex justify-space-between align-center px-4 py-2");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "team-info d-flex align-center gap-4");
        builder.AddMarkupContent(6, "<div class=\"owner-avatar-frame\"><div class=\"owner-avatar\">MS</div></div>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "team-details d-flex flex-column ml-3");
        // AddTextElement uses three numbers (9, 10, 11), so the next call starts at 12. Any
        // element inserted here needs numbers not yet taken.
        AddTextElement(builder, 9, "div", "team-name", TeamName);
        AddTextElement(builder, 12, "div", "owner-title", OwnerTitle);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "resources-actions d-flex align-center gap-6");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "resource-item d-flex align-center gap-2 mx-3");
        builder.AddMarkupContent(19, "<img src=\"/images/altfantasy/coin.svg\" alt=\"coins\" class=\"resource-icon\">");
        // "N0" adds group separators and drops decimals using the current culture. For example,
        // 12500 shows as "G 12,500" under en-US.
        AddTextElement(builder, 20, "span", "resource-value gold-text", "G " + Coins.ToString("N0"));
        builder.CloseElement();
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "resource-item d-flex align-center gap-2 mx-3");
        builder.AddMarkupContent(25, "<img src=\"/images/altfantasy/crystal.svg\" alt=\"crystals\" class=\"resource-icon\">");
        // Crystals is passed as an object and shown through its own ToString, with no format
        // string, unlike Coins.
        AddTextElement(builder, 26, "span", "resource-value crystal-text", Crystals);
        builder.CloseElement();
        builder.AddMarkupContent(29, "<button class=\"shop-button\" type=\"button\">SHOP &amp; PACKS</button>");
        builder.CloseElement();
        // Closes the top resource bar opened at sequence 2. The three closes above end the coin
        // item, the crystal item and the actions group.
        builder.CloseElement();

        // MAIN CONTENT
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "alt-main-layout");

        // LEFT SIDEBAR
        builder.OpenElement(32, "aside");
        builder.AddAttribute(33, "class", "left-sidebar panel-card");

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "scoreboard-section");
        builder.AddMarkupContent(36, "<div class=\"section-header\"><span class=\"header-icon\">🏆</span>\n                    <span class=\"header-text\">TOP SCOREBOARD</span></div>");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "stats-container");
        // Each TeamStats entry is a pair: Item1 is shown as the label and Item2 as the value.
        foreach (var stat in TeamStats)
        {
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "stat-item");
            AddTextElement(builder, 41, "span", "stat-label", stat.Item1);
            AddTextElement(builder, 44, "span", "stat-value", stat.Item2);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "contracts-section");
        builder.AddMarkupContent(49, "<div class=\"section-header\"><span class=\"header-icon\">📋</span>\n                    <span class=\"header-text\">DAILY CONTRACTS</span></div>");
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "contracts-list");
        foreach (var c in Contracts)
        {
            builder.OpenElement(52, "div");
            // A true Item2 adds the "completed" class and a ✓ mark. False leaves only
            // "contract-item" plus a trailing space, and shows ○.
            builder.AddAttribute(53, "class", "contract-item " + (c.Item2 ? "completed" : ""));
            AddTextElement(builder, 54, "span", "checkmark", c.Item2 ? "✓" : "○");
            AddTextElement(builder, 57, "span", "contract-text", c.Item1);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        // Ends the contracts list, the contracts section and the left sidebar, in that order.
        builder.CloseElement();

        // CENTER PANEL
        builder.OpenElement(60, "main");
        builder.AddAttribute(61, "class", "center-panel");

        // CURRENT SQUAD SLOTS
        builder.OpenElement(62, "section");
        builder.AddAttribute(63, "class", "team-cards-panel panel-card");
        builder.AddMarkupContent(64, "<h2 class=\"center-title\">⚔️ CURRENT SQUAD</h2>");
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "slots-grid");
        // A for loop is used because the slot index i is also the key for GetArtifactForSlot.
        for (int i = 0; i < TeamSlots.Count; i++)
        {
            var p = TeamSlots[i];
            var artifact = GetArtifactForSlot(i);

            builder.OpenElement(67, "div");
            // The same GetRankClass mapping styles the deck thumbnails further down, so slot cards
            // and thumbnails share rank styling.
            builder.AddAttribute(68, "class", "mafia-card-container " + GetRankClass(p.Rank));

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "card-rank-badge");
            // ToUpperInvariant keeps the badge text the same under any culture, for example
            // Turkish dotted/dotless i rules.
            AddTextElement(builder, 71, "span", "rank-text", GetRankLabel(p.Rank).ToUpperInvariant());
            builder.CloseElement();

            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "artifact-overlay");
            builder.AddAttribute(76, "title", artifact.ArtifactName);
            builder.AddMarkupContent(77, "<img src=\"/images/altfantasy/artifact-orb.svg\" alt=\"artifact\" class=\"artifact-glow\">");
            AddTextElement(builder, 78, "span", "artifact-symbol", GetArtifactSymbol(artifact.ArtifactType));
            builder.CloseElement();

            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "card-portrait");
            AddTextElement(builder, 83, "div", "placeholder-image", GetInitials(p.PlayerInfo.Name));
            builder.CloseElement();

            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "card-info");
            AddTextElement(builder, 88, "div", "player-name", p.PlayerInfo.Name);
            AddTextElement(builder, 91, "div", "player-role", GetPlayerRole(p.Rank));
            builder.CloseElement();

            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "card-level");
            // String concatenation turns the level into text, for example "LV. 7".
            AddTextElement(builder, 96, "span", "level-text", "LV. " + GetPlayerLevel(p));
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // COACH PANEL
        builder.OpenElement(99, "section");
        builder.AddAttribute(100, "class", "coach-panel panel-card");
        builder.AddMarkupContent(101, "<h2 class=\"center-title\">🎩 ТРЕНЕРСКИЙ ШТАБ</h2>");
        builder.OpenElement(102, "div");
        builder.AddAttribute(103, "class", "coach-grid");
        for (int i = 0; i < SelectedCoaches.Count; i++)
        {
            var c = SelectedCoaches[i];
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "coach-card");
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "coach-header");
            AddTextElement(builder, 108, "span", "coach-name", c.Name);
            AddTextElement(builder, 111, "span", "coach-level", "LV. " + c.Level);
            builder.CloseElement();
            AddTextElement(builder, 114, "div", "coach-position", c.Position);
            // A BonusValue of 15 yields "+15% " followed by BonusText.
            AddTextElement(builder, 117, "div", "coach-bonus", "+" + c.BonusValue + "% " + c.BonusText);
            builder.CloseElement();
        }
        // Static tile added after the coach loop but inside coach-grid. It always takes the last
        // grid cell, even when SelectedCoaches is empty.
        builder.AddMarkupContent(120, "<div class=\"assign-coach-card\"><span class=\"assign-icon\">➕</span>\n                        <span class=\"assign-text\">ASSIGN COACH</span></div>");
        builder.CloseElement();
        builder.CloseElement();
        // Ends coach-grid, the coach panel and the center main element.
        builder.CloseElement();

        // RIGHT SIDEBAR
        builder.OpenElement(121, "aside");
        builder.AddAttribute(122, "class", "right-sidebar panel-card");

        builder.OpenElement(123, "div");
        builder.AddAttribute(124, "class", "sidebar-section");
        builder.OpenElement(125, "div");
        builder.AddAttribute(126, "class", "section-header-right");
        // The count comes from AvailablePlayers, not the filtered list, so it does not change when
        // a rank filter narrows the grid.
        AddTextElement(builder, 127, "h3", "section-title", "MY DECK (" + AvailablePlayers.Count + " CARDS)");
        builder.CloseElement();

        builder.OpenElement(130, "div");
        builder.AddAttribute(131, "class", "filter-buttons");
        // Each toggle uses four sequence numbers (132–135), hence the steps of four. The selected
        // flag decides which button gets the "active" class.
        AddToggleButton(builder, 132, "filter-btn", IsRankAllSelected, SetRankAll, "ALL");
        AddToggleButton(builder, 136, "filter-btn", IsRankLegendarySelected, SetRankLegendary, "LEGENDARY");
        AddToggleButton(builder, 140, "filter-btn", IsRankRareSelected, SetRankRare, "RARE");
        builder.CloseElement();

        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "cards-grid-right");
        // GetFilteredPlayers is called on every render, so a filter change made by a setter shows
        // on the next render.
        foreach (var player in GetFilteredPlayers())
        {
            builder.OpenElement(146, "div");
            builder.AddAttribute(147, "class", "card-thumbnail");
            builder.OpenElement(148, "div");
            builder.AddAttribute(149, "class", "card-thumbnail-content " + GetRankClass(player.Rank));
            AddTextElement(builder, 150, "div", "card-thumbnail-name", player.PlayerInfo.Name);
            // "F0" rounds to a whole number, for example 1523.6 shows as "1524".
            AddTextElement(builder, 153, "div", "card-thumbnail-elo", player.StartingElo.ToString("F0"));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(156, "div");
        builder.AddAttribute(157, "class", "sidebar-section artifacts-section");
        builder.AddMarkupContent(158, "<div class=\"section-header-right\"><h3 class=\"section-title\">⚜️ ARTIFACT BIDS</h3></div>");

        builder.OpenElement(159, "div");
        builder.AddAttribute(160, "class", "artifact-tabs");
        AddToggleButton(builder, 161, "artifact-tab", IsArtifactLevelSelected, SetArtifactLevel, "LEVEL");
        AddToggleButton(builder, 165, "artifact-tab", IsArtifactAlphaSelected, SetArtifactAlpha, "ALPHA");
        AddToggleButton(builder, 169, "artifact-tab", IsArtifactPowerSelected, SetArtifactPower, "POWER");
        builder.CloseElement();

        builder.OpenElement(173, "div");
        builder.AddAttribute(174, "class", "sidebar-list artifacts-list");
        foreach (var artifact in GetFilteredArtifacts())
        {
            builder.OpenElement(175, "div");
            builder.AddAttribute(176, "class", "sidebar-item artifact-item");
            AddTextElement(builder, 177, "span", "artifact-name", artifact.ArtifactName);
            // "F1" keeps one decimal, for example 4.06 shows as "+4.1 VP".
            AddTextElement(builder, 180, "span", "artifact-meta", "+" + artifact.Points.ToString("F1") + " VP");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Ends the right sidebar, then the main layout, then the root div opened at sequence 0.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Static helper that emits one element with a class and text content, taking sequence,
    /// sequence+1 and sequence+2. Callers therefore advance by three. AddContent writes text, so
    /// unlike AddMarkupContent the value is encoded rather than parsed as HTML.
    /// </summary>
    private static void AddTextElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass, object? text)
    {
        builder.OpenElement(sequence, elementName);
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddContent(sequence + 2, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Takes sequence through sequence+3, so callers advance by four. An inactive button gets a
    /// class like "filter-btn " with an empty second part, and an active one gets "filter-btn
    /// active".
    /// </summary>
    private void AddToggleButton(RenderTreeBuilder builder, int sequence, string cssClass, bool isActive, Action onClick, string text)
    {
        builder.OpenElement(sequence, "button");
        builder.AddAttribute(sequence + 1, "class", cssClass + " " + (isActive ? "active" : ""));
        // Wraps the parameterless Action as a mouse-event callback with this component as
        // receiver, so the click is dispatched through the component.
        builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddContent(sequence + 3, text);
        builder.CloseElement();
    }
}
