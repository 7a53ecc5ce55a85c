/*
 * Builds the markup for one bracket slot: an avatar box, an optional seed, the name and a winner
 * check. CSS modifier classes mark winner, empty and champion states, and the champion state is
 * checked against the node's ChampionPlayerId parameter.
 */
using Microsoft.AspNetCore.Components;
using CalnoLix.Models.DTOs.Pairwise;

namespace CalnoLix.WebUI.Components.Pairwise;

public partial class PairwiseBracketNode
{
    [Parameter, EditorRequired] public List<PairwiseBracketRoundDto> Rounds { get; set; } = new();
    [Parameter] public int RoundIndex { get; set; }
    [Parameter] public int MatchIndex { get; set; }
    [Parameter] public int? ChampionPlayerId { get; set; }

    /// <summary>
    /// The render tree is built by hand, and each sequence number is a fixed literal tied to its
    /// position, which Blazor's diffing relies on, so keep them constant.
    /// </summary>
    private RenderFragment RenderSlot(PairwiseBracketSlotDto slot, bool isFinal) => __builder =>
    {
        // A slot counts as empty when it has no player, even if a name is set; the name alone
        // drives the title and letter.
        var isEmpty = slot.PlayerId is null;
        var title = string.IsNullOrWhiteSpace(slot.Name) ? "—" : slot.Name;
        // Whitespace-only names fall back to "?"; otherwise the first character of the trimmed
        // name is used, so "  eve" gives "E".
        var letter = string.IsNullOrWhiteSpace(slot.Name)
            ? "?"
            : slot.Name.Trim().Substring(0, 1).ToUpperInvariant();
        // A champion must be in the final, be flagged as the winner, and have a player id equal to
        // a non-null ChampionPlayerId.
        var isChampion = isFinal && slot.IsWinner && ChampionPlayerId is { } champId && slot.PlayerId == champId;

        // Example: a filled slot that won but is not the champion gets "pw-br__slot
        // pw-br__slot--winner".
        var cssClass = "pw-br__slot"
                       + (slot.IsWinner ? " pw-br__slot--winner" : string.Empty)
                       + (isEmpty ? " pw-br__slot--empty" : string.Empty)
                       + (isChampion ? " pw-br__slot--champion" : string.Empty);

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", cssClass);
        __builder.AddAttribute(2, "title", title);

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "pw-br__avatar");
        // The avatar takes the first case that applies: a dash for an empty slot, then the image
        // URL, then the letter.
        if (isEmpty)
        {
            __builder.AddMarkupContent(5, "<span class=\"pw-br__bye\">—</span>");
        }
        else if (!string.IsNullOrWhiteSpace(slot.AvatarUrl))
        {
            __builder.OpenElement(6, "img");
            __builder.AddAttribute(7, "src", slot.AvatarUrl);
            __builder.AddAttribute(8, "alt", title);
            __builder.AddAttribute(9, "loading", "lazy");
            __builder.CloseElement();
        }
        else
        {
            __builder.AddContent(10, letter);
        }

        if (isChampion)
        {
            __builder.OpenComponent<MudBlazor.MudIcon>(11);
            __builder.AddAttribute(12, "Icon", MudBlazor.Icons.Material.Filled.EmojiEvents);
            __builder.AddAttribute(13, "Class", "pw-br__crown");
            __builder.CloseComponent();
        }

        __builder.CloseElement(); // avatar

        if (slot.Seed is not null)
        {
            __builder.OpenElement(14, "span");
            __builder.AddAttribute(15, "class", "pw-br__seed");
            __builder.AddContent(16, slot.Seed);
            __builder.CloseElement();
        }

        __builder.OpenElement(17, "span");
        __builder.AddAttribute(18, "class", "pw-br__name");
        __builder.AddContent(19, title);
        __builder.CloseElement();

        // The check depends only on IsWinner, so winners of earlier rounds get it too; the crown
        // needs the champion test.
        if (slot.IsWinner)
        {
            __builder.OpenComponent<MudBlazor.MudIcon>(20);
            __builder.AddAttribute(21, "Icon", MudBlazor.Icons.Material.Filled.CheckCircle);
            __builder.AddAttribute(22, "Class", "pw-br__check");
            __builder.CloseComponent();
        }

        __builder.CloseElement(); // slot
    };
}
