/*
 * Renders the filter bar of a video archive as a MudBlazor grid, built in code with
 * RenderTreeBuilder instead of Razor markup. Each filter value lives in a private field behind a
 * [Parameter] property, and the property's setter stores a differing value and fires the matching
 * Changed callback, which gives the parent two-way binding. The child controls' change callbacks
 * assign those properties, so a user edit goes from the control through the property setter to the
 * parent's callback. Player and tournament picks, the search click and the roles toggle are not
 * stored here and are only forwarded to the parent's callbacks. BuildRenderTree wraps BuildGrid in
 * a paper, and BuildGrid lays out nine cells, each filled by one Build method.
 */
using System.Linq.Expressions;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Tournaments;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.VideoArchive;

public class VideosComponentFilter : ComponentBase
{
    /// <summary>
    /// SVG path markup passed as the Icon or StartIcon of MudBlazor buttons: InfoIcon for the
    /// viewed-filter tooltip button, SearchIcon for the search button and RolesIcon for the roles
    /// toggle.
    /// </summary>
    private const string InfoIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
    private const string RolesIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 6c0-.55-.45-1-1-1H5.82l.66-3.18.02-.23c0-.31-.13-.59-.33-.8L5.38 0 .44 4.94C.17 5.21 0 5.59 0 6v6.5c0 .83.67 1.5 1.5 1.5h6.75c.62 0 1.15-.38 1.38-.91l2.26-5.29c.07-.17.11-.36.11-.55V6zm10.5 4h-6.75c-.62 0-1.15.38-1.38.91l-2.26 5.29c-.07.17-.11.36-.11.55V18c0 .55.45 1 1 1h5.18l-.66 3.18-.02.24c0 .31.13.59.33.8l.79.78 4.94-4.94c.27-.27.44-.65.44-1.06v-6.5c0-.83-.67-1.5-1.5-1.5z\"/>";

    /// <summary>
    /// Starts as a new DateRange rather than null, so the date picker gets an object on the first
    /// render even if the parent never sets the parameter.
    /// </summary>
    private DateRange filterRange = new();
	/// <summary>
	/// This setter runs both when the parent passes parameters and when the date picker's callback
	/// in BuildDateRange assigns it. Only a value that differs from the stored one is kept and
	/// reported. The InvokeAsync task is not awaited, so the setter returns before the parent's
	/// handler finishes.
	/// </summary>
	[Parameter] public DateRange FilterRange
    {
        get => filterRange;
        set
        {
            if (filterRange != value)
            {
                filterRange = value;
                FilterRangeChanged.InvokeAsync(value);
            }
        }
    }
	[Parameter] public EventCallback<DateRange> FilterRangeChanged { get; set; }

    /// <summary>
    /// Starts as an empty collection. != on IEnumerable compares references, so a new collection
    /// holding the same organizations still counts as a change and fires the callback.
    /// </summary>
    private IEnumerable<MafiaOrganizations> organizationsFilter = [];
    [Parameter] public IEnumerable<MafiaOrganizations> OrganizationsFilter
    {
        get => organizationsFilter;
        set
        {
            if (organizationsFilter != value)
            {
                organizationsFilter = value;
                OrganizationsFilterChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter] public EventCallback<IEnumerable<MafiaOrganizations>> OrganizationsFilterChanged { get; set; }

    /// <summary>
    /// Starts null. BuildOnlineSelect labels null as "Online+Offline", true as "Online" and false
    /// as "Offline".
    /// </summary>
    private bool? onlineFilter;
    [Parameter] public bool? OnlineFilter
    {
        get => onlineFilter;
        set
        {
            if (onlineFilter != value)
            {
                onlineFilter = value;
                OnlineFilterChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter] public EventCallback<bool?> OnlineFilterChanged { get; set; }

    /// <summary>
    /// Defaults to 0, which BuildRating shows as "0+".
    /// </summary>
    private int ratingFilter;
    [Parameter] public int RatingFilter
    {
        get => ratingFilter;
        set
        {
            if (ratingFilter != value)
            {
                ratingFilter = value;
                RatingFilterChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter] public EventCallback<int> RatingFilterChanged { get; set; }

    /// <summary>
    /// Only disables the search button in BuildButtons.
    /// </summary>
    [Parameter]

    public bool Loading { get; set; }

    /// <summary>
    /// Passed one way into the tournament search. There is no matching Changed callback; a picked
    /// tournament goes to OnTournamentSelected instead.
    /// </summary>
    [Parameter]

    public int? TournamentId { get; set; }

    [Parameter]
    public EventCallback OnSearch { get; set; }

    [Parameter]
    public EventCallback<MafiaTournamentDto> OnTournamentSelected { get; set; }

    /// <summary>
    /// Starts null. The toggle group has items only for true and false, and its callback assigns
    /// this property.
    /// </summary>
    private bool? viewed;
    [Parameter]
    public bool? Viewed
    {
        get => viewed;
        set
        {
            if (viewed != value)
            {
                viewed = value;
                ViewedChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter]
    public EventCallback<bool?> ViewedChanged { get; set; }

    [Parameter]
    public EventCallback<MafiaPlayerInfoDto> OnPlayerSelected { get; set; }

    /// <summary>
    /// Bound two-way to the referee SearchPlayerComponent's PlayerId.
    /// </summary>
    private int? refereeFilter;
    [Parameter]
    public int? RefereeFilter
    {
        get => refereeFilter;
        set
        {
            if (refereeFilter != value)
            {
                refereeFilter = value;
                RefereeFilterChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter]
    public EventCallback<int?> RefereeFilterChanged { get; set; }

    /// <summary>
    /// The setter only stores the value and fires no callback. The value only decides whether the
    /// roles button is enabled.
    /// </summary>
    private bool hasGames;
    [Parameter]
    public bool HasGames
    {
        get => hasGames;
        set
        {
            hasGames = value;
        }
    }

    /// <summary>
    /// Nothing in this component assigns this property. The roles button sends the negated value
    /// through RolesVisibleChanged. The button changes state only once the parent passes the new
    /// value back; at that point the setter sees a difference and fires the callback a second time
    /// with that same value.
    /// </summary>
    private bool rolesVisible;
    [Parameter]
    public bool RolesVisible
    {
        get => rolesVisible;
        set
        {
            if (rolesVisible != value)
            {
                rolesVisible = value;
                RolesVisibleChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter]
    public EventCallback<bool> RolesVisibleChanged { get; set; }

    /// <summary>
    /// The root is a single MudPaper with a CSS class. Its content is the BuildGrid method group,
    /// cast to RenderFragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "mafia-paper-filter");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildGrid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Places nine cells in a MudGrid with spacing 1. Cells get sequence numbers 0, 10, … 80,
    /// because each AddItem call uses four numbers (sequence to sequence+3), and ten-step gaps keep
    /// them from overlapping.
    /// </summary>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 1);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(items =>
        {
            // On large screens, the lg widths fill two 12-column rows: 3+3+2+2+2 = 12 and 3+4+3+2
            // = 12. On extra-small screens, most cells are full width, the online select and
            // player search share a row at 6+6, and rating and buttons share one at 8+4.
            AddItem(items, 0, 12, 3, BuildDateRange);
            AddItem(items, 10, 12, 3, BuildOrganizations);
            AddItem(items, 20, 6, 2, BuildOnlineSelect);
            AddItem(items, 30, 6, 2, BuildPlayerSearch);
            AddItem(items, 40, 12, 2, BuildRefereeSearch);
            AddItem(items, 50, 12, 3, BuildTournamentSearch);
            AddItem(items, 60, 12, 4, BuildViewedToggle);
            AddItem(items, 70, 8, 3, BuildRating);
            AddItem(items, 80, 4, 2, BuildButtons);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Opens a MudItem at the given sequence and uses the next three numbers for xs, lg and the
    /// content. Callers must therefore space their sequences at least four apart.
    /// </summary>
    private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, int lg, RenderFragment content)
    {
        builder.OpenComponent<MudItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "xs", xs);
        builder.AddComponentParameter(sequence + 2, "lg", lg);
        builder.AddComponentParameter(sequence + 3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Two-way binding to the date range picker: the current FilterRange goes down, and the created
    /// callback assigns the new range back through the property setter, which then notifies the
    /// parent.
    /// </summary>
    private void BuildDateRange(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MyDateRangeComponent>(0);
        builder.AddComponentParameter(1, "Class", "ml-1");
        builder.AddComponentParameter(2, "HelperTextStart", "Игры от");
        builder.AddComponentParameter(3, "HelperTextEnd", "Игры до");
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(5, "FilterRange", FilterRange);
        builder.AddComponentParameter(6, "FilterRangeChanged", EventCallback.Factory.Create<DateRange>(this, value => FilterRange = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Multi-select organization dropdown, bound the same way: the current selection goes down, and
    /// each new selection is assigned back to OrganizationsFilter.
    /// </summary>
    private void BuildOrganizations(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SelectOrganizationDropdownComponent>(0);
        builder.AddComponentParameter(1, "SelectionMode", SelectionMode.MultiSelection);
        builder.AddComponentParameter(2, "Caption", "Организации");
        builder.AddComponentParameter(3, "OrganizationsFilter", OrganizationsFilter);
        builder.AddComponentParameter(4, "OrganizationsFilterChanged", EventCallback.Factory.Create<IEnumerable<MafiaOrganizations>>(this, value => OrganizationsFilter = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// The select's Value and ValueChanged bind OnlineFilter. ToStringFunc turns the selected value
    /// into the same texts the items display, so the closed select shows the matching label, null
    /// included.
    /// </summary>
    private void BuildOnlineSelect(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<bool?>>(0);
        builder.AddComponentParameter(1, "Label", "Online/Offline");
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "ToStringFunc", new Func<bool?, string>(v => v.HasValue ? v.Value ? "Online" : "Offline" : "Online+Offline"));
        builder.AddComponentParameter(4, "Value", OnlineFilter);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => OnlineFilter = value));
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(options =>
        {
            // Sequences 0, 10 and 20 leave room for the three numbers each AddSelectItem call
            // consumes.
            AddSelectItem(options, 0, true, "Online");
            AddSelectItem(options, 10, false, "Offline");
            AddSelectItem(options, 20, null, "Online+Offline");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The label text goes in a nested fragment with its own numbering, so its sequence 0 cannot
    /// clash with the outer ones.
    /// </summary>
    private static void AddSelectItem(RenderTreeBuilder builder, int sequence, bool? value, string text)
    {
        builder.OpenComponent<MudSelectItem<bool?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// No player id is bound here. The chosen player DTO is passed straight to OnPlayerSelected,
    /// and this component keeps nothing from it.
    /// </summary>
    private void BuildPlayerSearch(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SearchPlayerComponent>(0);
        builder.AddComponentParameter(1, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, player => OnPlayerSelected.InvokeAsync(player)));
        builder.AddComponentParameter(2, "Label", "Искать игрока");
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.CloseComponent();
    }

    private void BuildRefereeSearch(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SearchPlayerComponent>(0);
        builder.AddComponentParameter(1, "Label", "Выбрать судью");
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "PlayerId", RefereeFilter);
        builder.AddComponentParameter(4, "PlayerIdChanged", EventCallback.Factory.Create<int?>(this, value => RefereeFilter = value));
        builder.AddComponentParameter(5, "PlayerIdExpression", (Expression<Func<int?>>)(() => RefereeFilter));
        builder.CloseComponent();
    }

    /// <summary>
    /// TournamentId flows down only. A chosen tournament is forwarded as a DTO to
    /// OnTournamentSelected, and TournamentId is not updated here.
    /// </summary>
    private void BuildTournamentSearch(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SearchTournamentComponent>(0);
        builder.AddComponentParameter(1, "TournamentChanged", EventCallback.Factory.Create<MafiaTournamentDto>(this, tournament => OnTournamentSelected.InvokeAsync(tournament)));
        builder.AddComponentParameter(2, "TournamentId", TournamentId);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.CloseComponent();
    }

    /// <summary>
    /// A centered row holds the viewed toggle group and an info tooltip. Both are siblings in one
    /// fragment, so the tooltip continues the numbering at 7 instead of restarting at 0.
    /// </summary>
    private void BuildViewedToggle(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Spacing", 0);
        builder.AddComponentParameter(3, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(4, "Justify", Justify.Center);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(stack =>
        {
            // In ToggleSelection mode, the group's Value and ValueChanged bind Viewed, and the
            // items carry the values true and false.
            stack.OpenComponent<MudToggleGroup<bool?>>(0);
            stack.AddComponentParameter(1, "SelectionMode", SelectionMode.ToggleSelection);
            stack.AddComponentParameter(2, "Color", Color.Secondary);
            stack.AddComponentParameter(3, "Class", "align-self-center");
            stack.AddComponentParameter(4, "Value", Viewed);
            stack.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => Viewed = value));
            stack.AddComponentParameter(6, "ChildContent", (RenderFragment)(toggles =>
            {
                AddToggleItem(toggles, 0, true, "Просмотренные");
                AddToggleItem(toggles, 10, false, "Непросмотренные");
            }));
            stack.CloseComponent();

            // The tooltip wraps an icon button that has no OnClick. It exists only to show the
            // explanatory text on hover.
            stack.OpenComponent<MudTooltip>(7);
            stack.AddComponentParameter(8, "Text", "Игра считается просмотренной, если по ней поставлена оценка.");
            stack.AddComponentParameter(9, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudIconButton>(0);
                tooltip.AddComponentParameter(1, "Icon", InfoIcon);
                tooltip.AddComponentParameter(2, "Size", Size.Large);
                tooltip.AddComponentParameter(3, "Class", "p-0");
                tooltip.CloseComponent();
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence, sequence+1 and sequence+2, which is why the toggle items are placed at 0 and
    /// 10.
    /// </summary>
    private static void AddToggleItem(RenderTreeBuilder builder, int sequence, bool? value, string text)
    {
        builder.OpenComponent<MudToggleItem<bool?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddComponentParameter(sequence + 2, "Text", text);
        builder.CloseComponent();
    }

    /// <summary>
    /// A column with a caption, a rating control and a value label. For example, RatingFilter 7
    /// renders the label as "7+", with the number and the plus added as two separate content
    /// frames.
    /// </summary>
    private void BuildRating(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 0);
        builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudText>(0);
            stack.AddComponentParameter(1, "Typo", Typo.subtitle2);
            stack.AddComponentParameter(2, "Align", Align.Center);
            stack.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Рейтинг игры")));
            stack.CloseComponent();

            // MaxValue 10 limits the selection to 0–10. A click assigns RatingFilter through its
            // setter, and the label below reads the same property on the next render.
            stack.OpenComponent<MudRating>(4);
            stack.AddComponentParameter(5, "MaxValue", 10);
            stack.AddComponentParameter(6, "SelectedValue", RatingFilter);
            stack.AddComponentParameter(7, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => RatingFilter = value));
            stack.CloseComponent();

            stack.OpenComponent<MudText>(8);
            stack.AddComponentParameter(9, "Typo", Typo.subtitle2);
            stack.AddComponentParameter(10, "Align", Align.Center);
            stack.AddComponentParameter(11, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, RatingFilter);
                text.AddContent(1, "+");
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A right-aligned row holds the search button and the roles toggle button.
    /// </summary>
    private void BuildButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", Justify.FlexEnd);
        builder.AddComponentParameter(3, "AlignItems", AlignItems.End);
        builder.AddComponentParameter(4, "Spacing", 1);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudFab>(0);
            stack.AddComponentParameter(1, "Color", Color.Primary);
            stack.AddComponentParameter(2, "StartIcon", SearchIcon);
            // The click's MouseEventArgs is discarded, and OnSearch is invoked without an
            // argument. The button is disabled while Loading is true.
            stack.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSearch.InvokeAsync()));
            stack.AddComponentParameter(4, "Size", Size.Large);
            stack.AddComponentParameter(5, "Class", "align-self-center");
            stack.AddComponentParameter(6, "Disabled", Loading);
            stack.CloseComponent();

            stack.OpenComponent<MudTooltip>(7);
            stack.AddComponentParameter(8, "Text", "Показать/Скрыть роли+результаты");
            stack.AddComponentParameter(9, "ChildContent", (RenderFragment)(tooltip =>
            {
                // Disabled when HasGames is false. Its color comes from
                // GameVideoHelpers.GetColorForRolesVisible applied to the current RolesVisible.
                tooltip.OpenComponent<MudFab>(0);
                tooltip.AddComponentParameter(1, "Disabled", !HasGames);
                tooltip.AddComponentParameter(2, "Color", GameVideoHelpers.GetColorForRolesVisible(RolesVisible));
                tooltip.AddComponentParameter(3, "StartIcon", RolesIcon);
                // For example, with RolesVisible false a click sends true to the parent, while
                // rolesVisible here stays false until the parent passes true back.
                tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RolesVisibleChanged.InvokeAsync(!RolesVisible)));
                tooltip.AddComponentParameter(5, "Size", Size.Small);
                tooltip.AddComponentParameter(6, "Class", "align-self-center");
                tooltip.CloseComponent();
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
