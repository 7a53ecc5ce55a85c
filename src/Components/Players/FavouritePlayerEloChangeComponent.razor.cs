/*
 * Renders a compact cell that shows a player's rating change and position change as colored spans,
 * and can show a MudPopover listing per-tournament results. BuildRenderTree writes the spans, and
 * clicking either span calls TogglePopoverAsync. That method flips isPopoverOpen and re-renders,
 * and the popover's Open parameter follows that field. The popover body, built by
 * BuildPopoverContent, formats each tournament's Elo change with the same BuildDelta helper used
 * for the main rating. The popover and the clickable styling exist only while Tournaments is
 * non-null and non-empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CalnoLix.Models.DTOs.User;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Components.Players;

public class FavouritePlayerEloChangeComponent : ComponentBase
{
    /// <summary>
    /// Only TogglePopoverAsync and ClosePopoverAsync change this field, so it keeps its value
    /// across re-renders caused by new parameter values.
    /// </summary>
    private bool isPopoverOpen;

    [Parameter]
    public decimal? RatingChange { get; set; }

    [Parameter]
    public int? PositionChange { get; set; }

    [Parameter]
    public string PopoverTitle { get; set; } = string.Empty;

    [Parameter]
    public IReadOnlyList<FavouritePlayerTournamentResultDto>? Tournaments { get; set; }

    /// <summary>
    /// When this is false the outer span is rendered empty. A zero position change counts as no
    /// content, but a zero rating change still renders as "0.00".
    /// </summary>
    private bool HasContent => RatingChange.HasValue || HasPositionChange;

    private bool HasPositionChange => PositionChange.HasValue && PositionChange.Value != 0;

    /// <summary>
    /// This one check decides three things: whether the popover is rendered, whether the spans get
    /// the clickable class, and whether a click toggles anything.
    /// </summary>
    private bool CanOpenPopover => Tournaments is not null && Tournaments.Count > 0;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "span");
        builder.AddAttribute(2, "class", "compact-delta-cell");

        if (HasContent)
        {
            if (CanOpenPopover)
            {
                // The popover is added as a sibling inside the same span, ahead of the delta
                // spans. The sequence numbers are fixed literals, so the diff matches elements
                // correctly whichever branches run.
                builder.OpenComponent<MudPopover>(3);
                builder.AddComponentParameter(4, "Open", isPopoverOpen);
                builder.AddComponentParameter(5, "OverflowBehavior", OverflowBehavior.FlipOnOpen);
                builder.AddComponentParameter(6, "Class", "elo-popover");
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildPopoverContent);
                builder.CloseComponent();
            }

            if (RatingChange.HasValue)
            {
                var delta = BuildDelta(RatingChange.Value);
                var cssClass = BuildDeltaCssClass(delta.Color);

                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "class", cssClass);
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePopoverAsync));
                builder.AddContent(11, delta.Text);
                builder.CloseElement();
            }

            if (HasPositionChange)
            {
                var delta = BuildPositionDelta(PositionChange!.Value);
                // BuildPositionDelta drops the sign, so the arrow carries the direction. For
                // example, -3 renders as " ⬇3" with the error color, and 2 renders as " ⬆2" with
                // the success color.
                var arrow = PositionChange.Value < 0 ? "⬇" : "⬆";
                var text = " " + arrow + delta.Text;
                var cssClass = BuildDeltaCssClass(delta.Color);

                builder.OpenElement(12, "span");
                builder.AddAttribute(13, "class", cssClass);
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePopoverAsync));
                builder.AddContent(15, text);
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildPopoverContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "elo-popover-content");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "elo-popover-header");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "elo-popover-title");
        builder.AddContent(7, PopoverTitle);
        builder.CloseElement();

        builder.OpenComponent<MudIconButton>(8);
        builder.AddComponentParameter(9, "Icon", Icons.Material.Filled.Close);
        builder.AddComponentParameter(10, "Size", Size.Small);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePopoverAsync));
        builder.AddComponentParameter(12, "Class", "elo-popover-close");
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "elo-popover-list");

        // The null-forgiving operator relies on this fragment being passed to the popover only
        // when CanOpenPopover was true during BuildRenderTree.
        foreach (var tournament in Tournaments!)
        {
            var eloDisplay = BuildTournamentEloChangeDisplay(tournament);

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "elo-tournament-row");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "elo-tournament-name");
            builder.AddContent(19, tournament.TournamentName);
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "elo-tournament-placement");
            builder.AddContent(22, FormatTournamentPlacement(tournament));
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", eloDisplay.EloCssClass);
            builder.AddContent(25, eloDisplay.EloText);
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task TogglePopoverAsync()
    {
        // Both spans always get this handler, so this guard makes clicks do nothing when there is
        // no tournament list to show.
        if (!CanOpenPopover)
        {
            return;
        }

        isPopoverOpen = !isPopoverOpen;
        // InvokeAsync routes the re-render through the component's dispatcher.
        await InvokeAsync(StateHasChanged);
    }

    private async Task ClosePopoverAsync()
    {
        // When the popover is already closed, returning here skips a needless re-render.
        if (!isPopoverOpen)
        {
            return;
        }

        isPopoverOpen = false;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Formats the value with two decimals and a dot separator in the invariant culture. A "+" is
    /// added only for positive values. For example, 12.3 gives "+12.30" with Success, -5 gives
    /// "-5.00" with Error, and 0 gives "0.00" with Default.
    /// </summary>
    private (string Text, Color Color) BuildDelta(decimal value)
    {
        var deltaValue = value.ToString("F2", CultureInfo.InvariantCulture);
        var text = value > 0 ? $"+{deltaValue}" : deltaValue;
        var color = value > 0 ? Color.Success : value < 0 ? Color.Error : Color.Default;

        return (text, color);
    }

    private (string Text, Color Color) BuildPositionDelta(int value)
    {
        var absoluteValue = Math.Abs(value);
        var text = absoluteValue.ToString(CultureInfo.InvariantCulture);
        var color = value > 0 ? Color.Success : value < 0 ? Color.Error : Color.Default;

        return (text, color);
    }

    private string BuildDeltaCssClass(Color color)
    {
        // Lowercases the Color enum name into a modifier class. For example, Success gives
        // "compact-delta compact-delta-success".
        var baseClass = $"compact-delta compact-delta-{color.ToString().ToLowerInvariant()}";
        return CanOpenPopover ? $"{baseClass} compact-delta-clickable" : baseClass;
    }

    private string FormatTournamentPlacement(FavouritePlayerTournamentResultDto tournament)
    {
        // A missing place or participant count shows as "-" on its own side. For example, place 3
        // with a null count gives "3 из -".
        var place = tournament.TournamentPlace.HasValue
            ? tournament.TournamentPlace.Value.ToString(CultureInfo.InvariantCulture)
            : "-";
        var participants = tournament.ParticipantsCount.HasValue
            ? tournament.ParticipantsCount.Value.ToString(CultureInfo.InvariantCulture)
            : "-";

        return $"{place} из {participants}";
    }

    private (string EloText, string EloCssClass) BuildTournamentEloChangeDisplay(FavouritePlayerTournamentResultDto tournament)
    {
        // A missing Elo change gets only the base class, with no color modifier.
        if (!tournament.EloChange.HasValue)
        {
            return ("Elo: -", "elo-popover-elo");
        }

        var delta = BuildDelta(tournament.EloChange.Value);

        // For example, -4.5 gives "Elo: -4.50" with the classes "elo-popover-elo
        // elo-popover-elo-error".
        return ($"Elo: {delta.Text}", $"elo-popover-elo elo-popover-elo-{delta.Color.ToString().ToLowerInvariant()}");
    }
}
