/*
 * Renders a MudBlazor autocomplete that searches players by name and lists each match with an
 * avatar and name. It keeps the chosen player in sync with the parent through two-way PlayerId and
 * PlayerInfo parameters. Typing reaches SearchPlayerFunc after a debounce. Picking or clearing a
 * player goes through SelectedPlayerChanged, which updates local state and then raises the change
 * callbacks. When the parent gives only an id, OnParametersSetAsync loads that player through the
 * injected by-id handler. Both paths share playerLoadVersion and lastLoadedPlayerId, so a load
 * that finishes after a newer selection or id change is thrown away.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Players;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public class SearchPlayerComponent : BaseViewComponent
{
    #region Layout

    /// <summary>
    /// Each frame has a fixed sequence number so Blazor's diff can match frames between renders;
    /// any new frame needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAutocomplete<MafiaPlayerInfoDto>>(0);
        // Picks from the list and the clear button (below) both go through SelectedPlayerChanged,
        // so they share one state update.
        builder.AddComponentParameter(1, "ValueChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, SelectedPlayerChanged));
        builder.AddComponentParameter(2, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<MafiaPlayerInfoDto>>>(SearchPlayerFunc));
        builder.AddComponentParameter(3, "Value", SelectedValue);
        builder.AddComponentParameter(4, "Label", Label);
        builder.AddComponentParameter(5, "Placeholder", Placeholder);
        builder.AddComponentParameter(6, "ToStringFunc", new Func<MafiaPlayerInfoDto, string>(player => player?.Name ?? string.Empty));
        builder.AddComponentParameter(7, "MinCharacters", 1);
        builder.AddComponentParameter(8, "MaxItems", (int?)null);
        // With MinCharacters 1, a single typed character is enough, but the search only runs once
        // typing has paused for 1500 ms.
        builder.AddComponentParameter(9, "DebounceInterval", 1500);
        builder.AddComponentParameter(10, "ShowProgressIndicator", true);
        builder.AddComponentParameter(11, "Clearable", Clearable);
        builder.AddComponentParameter(12, "AdornmentIcon", AdornmentIcon);
        builder.AddComponentParameter(13, "AdornmentColor", Color.Primary);
        builder.AddComponentParameter(14, "AnchorOrigin", Origin.BottomLeft);
        builder.AddComponentParameter(15, "TransformOrigin", Origin.TopLeft);
        builder.AddComponentParameter(16, "Variant", Variant);
        builder.AddComponentParameter(17, "Required", Required);
        builder.AddComponentParameter(18, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectedPlayerChanged(null)));
        builder.AddComponentParameter(19, "Class", Class);
        builder.AddComponentParameter(20, "PopoverClass", EffectivePopoverClass);
        builder.AddComponentParameter(21, "HelperText", HelperText);
        builder.AddComponentParameter(22, "Disabled", Disabled);
        builder.AddAttribute(23, "ItemTemplate", (RenderFragment<MafiaPlayerInfoDto>)(player => itemBuilder =>
        {
            itemBuilder.OpenComponent<MudStack>(24);
            itemBuilder.AddComponentParameter(25, "Row", true);
            itemBuilder.AddComponentParameter(26, "AlignItems", (AlignItems?)AlignItems.Center);
            itemBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<PlayerAvatarComponent>(28);
                stackBuilder.AddComponentParameter(29, "OpponentPlayer", player);
                stackBuilder.AddComponentParameter(30, "Size", Size.Medium);
                stackBuilder.AddComponentParameter(31, "ShowPlayerName", false);
                // An empty action is passed as OnClick, so clicking the avatar inside a list item
                // does nothing.
                stackBuilder.AddComponentParameter(32, "OnClick", new Action(() => { }));
                stackBuilder.CloseComponent();
                stackBuilder.AddMarkupContent(33, "\n            ");
                stackBuilder.OpenComponent<MudText>(34);
                stackBuilder.AddComponentParameter(35, "Typo", Typo.body1);
                stackBuilder.AddComponentParameter(36, "Align", Align.Center);
                stackBuilder.AddComponentParameter(37, "Style", "color: var(--mud-palette-primary-text)");
                stackBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(39, player.Name);
                }));
                stackBuilder.CloseComponent();
            }));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(40, "\n\n");
        // Defines the auto-width-popover class that EffectivePopoverClass always applies: the list
        // grows to fit its content, up to 70% wide.
        builder.AddMarkupContent(41, "<style>\n    .auto-width-popover {\n        max-width: 70% !important;\n        width: auto !important;\n    }\n\n</style>");
    }

    #endregion

    #region Parameters

    [Parameter] public string Placeholder { get; set; }
    [Parameter] public EventCallback<MafiaPlayerInfoDto> PlayerChanged { get; set; }
    [Parameter] public int? PlayerId { get; set; }
    [Parameter] public string AdornmentIcon { get; set; }
    [Parameter] public EventCallback<int?> PlayerIdChanged { get; set; }

    [Parameter]
    public Expression<Func<int?>> PlayerIdExpression { get; set; }

    [Parameter] public MafiaPlayerInfoDto PlayerInfo { get; set; }
    [Parameter] public EventCallback<MafiaPlayerInfoDto> PlayerInfoChanged { get; set; }

    [Parameter]
    public Expression<Func<MafiaPlayerInfoDto>> PlayerInfoExpression { get; set; }

    [Parameter] public string Class { get; set; }
    [Parameter] public string PopoverClass { get; set; }
    [Parameter] public string Label { get; set; } = "Выбрать игрока";
    [Parameter] public Variant Variant { get; set; }
    [Parameter] public bool Required { get; set; }
    [Parameter] public bool Clearable { get; set; } = true;
    [Parameter] public string HelperText { get; set; }
    [Parameter] public bool Disabled { get; set; }

    private MafiaPlayerInfoDto SelectedValue { get; set; }

    /// <summary>
    /// Example: a PopoverClass of "dark" gives "auto-width-popover dark"; null or whitespace gives
    /// only the base class.
    /// </summary>
    private string EffectivePopoverClass =>
        string.IsNullOrWhiteSpace(PopoverClass)
            ? "auto-width-popover"
            : $"auto-width-popover {PopoverClass}";

    /// <summary>
    /// If the new value equals the current selection, it returns early and raises no callbacks.
    /// </summary>
    private async Task SelectedPlayerChanged(MafiaPlayerInfoDto playerInfo)
    {
        if (Equals(SelectedValue, playerInfo))
        {
            return;
        }

        // Bumping the version makes any by-id load still in flight discard its result when it
        // completes.
        playerLoadVersion++;

        if (playerInfo == null)
        {
            // Forgetting the loaded id means that, if the parent later passes the same id again,
            // it is fetched again rather than skipped.
            lastLoadedPlayerId = null;
        }

        SelectedValue = playerInfo;
        var playerId = playerInfo?.PlayerId;
        PlayerInfo = playerInfo;
        PlayerId = playerId;
        // Callbacks run in this order: the id first, then the info, then the general change
        // notice.
        await PlayerIdChanged.InvokeAsync(playerId);
        await PlayerInfoChanged.InvokeAsync(playerInfo);
        await PlayerChanged.InvokeAsync(playerInfo);
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Info kept from this component's own selection or load is dropped once the parent moves
        // PlayerId away from it, so the new id is loaded or the selection cleared.
        if (PlayerInfo != null && ReferenceEquals(PlayerInfo, SelectedValue) && PlayerId != PlayerInfo.PlayerId)
        {
            PlayerInfo = null;
            lastLoadedPlayerId = null;
        }

        // A PlayerInfo given by the parent takes priority over PlayerId. The id is copied from it
        // and marked as loaded, so no query runs.
        if (PlayerInfo != null)
        {
            SelectedValue = PlayerInfo;
            PlayerId = PlayerInfo.PlayerId;
            lastLoadedPlayerId = PlayerInfo.PlayerId;
            return;
        }

        // With neither info nor id, the whole selection is cleared.
        if (!PlayerId.HasValue)
        {
            SelectedValue = null;
            PlayerInfo = null;
            lastLoadedPlayerId = null;
            return;
        }

        // Skips the query when this id is already held, so parameter updates that don't change the
        // id don't refetch.
        if (PlayerId == lastLoadedPlayerId)
        {
            return;
        }

        var requestPlayerId = PlayerId.Value;
        // Example: a load for id 5 starts with version 3. If the user picks another player before
        // it returns, the version becomes 4 and the result for id 5 is dropped. The PlayerId check
        // also drops it if the parent has moved to another id meanwhile.
        var version = ++playerLoadVersion;
        var loadResult = await PlayerInfoByIdQueryHandler.Handle(new GetPlayerInfoByIdQuery { PlayerId = requestPlayerId }, false);
        if (version != playerLoadVersion || PlayerId != requestPlayerId)
        {
            return;
        }

        SelectedValue = loadResult;
        PlayerInfo = loadResult;
        lastLoadedPlayerId = requestPlayerId;
        // Only PlayerInfoChanged is raised here, because the id came from the parent.
        await PlayerInfoChanged.InvokeAsync(loadResult);
    }

    #endregion

    #region Search

    private async Task<IEnumerable<MafiaPlayerInfoDto>> SearchPlayerFunc(string arg, CancellationToken token)
    {
        // Blank or whitespace input returns an empty list without calling the handler.
        if (string.IsNullOrWhiteSpace(arg))
        {
            return [];
        }

        var query = new SearchPlayersByNameQuery(arg, 20, true);
        var result = await SearchPlayersByNameQueryHandler.Handle(query, false, token);
        // A null result from the handler becomes an empty list, so the autocomplete always gets a
        // sequence.
        return result ?? new List<MafiaPlayerInfoDto>();
    }

    [Inject]
    IBrowserQueryHandler<SearchPlayersByNameQuery, List<MafiaPlayerInfoDto>> SearchPlayersByNameQueryHandler { get; set; }

    [Inject]
    IBrowserQueryHandler<GetPlayerInfoByIdQuery, MafiaPlayerInfoDto> PlayerInfoByIdQueryHandler { get; set; }

    /// <summary>
    /// Increased on every selection change and at the start of every load. A load applies its
    /// result only if the value is unchanged when it returns.
    /// </summary>
    private long playerLoadVersion;
    /// <summary>
    /// The id whose info is currently held, or null when there is none or it was reset.
    /// </summary>
    private int? lastLoadedPlayerId;

    #endregion
}
