/*
 * Renders the video archive view by hand through a RenderTreeBuilder: a collapsible filter panel,
 * a strip of the players currently used as filters, and then either a grid of game videos with
 * pagination or a progress spinner. Filter values, paging, loading state and the player list all
 * live in BaseVideoArchiveComponent; this class reads them and wires child callbacks back to them
 * through EventCallback.Factory. Because each callback is created with this component as receiver,
 * a child change writes the base property and then re-renders this component. Searching and paging
 * go through the base OnPageChanged, and player chips call RemovePlayerFromFilter.
 */
using System.Linq;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Games;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.VideoArchive;

public class VideosComponentS : BaseVideoArchiveComponent
{
    /// <summary>
    /// SVG path markup used as MudIcon and MudIconButton Icon values. CloseIcon is shared by the
    /// expanded panel header, every player chip and the button after the chips.
    /// </summary>
    private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
    private const string ExpandIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16.59 8.59L12 13.17 7.41 8.59 6 10l6 6 6-6z\"/>";

    /// <summary>
    /// Emitted as raw markup at the end of every render. While the component is shown, these rules
    /// apply to the whole document, including header and content padding of every
    /// MudExpansionPanel, not just this one.
    /// </summary>
    private const string Styles = "<style>\n    .column-options {\n        display: none !important;\n    }\n\n    .stack-container {\n        width: 100%; /* Ensure the container takes full width */\n    }\n\n    .scrollable-stack {\n        width: 100%; /* Full width */\n        overflow-x: auto; /* Enable horizontal scrolling */\n        display: flex; /* Maintain the flex layout */\n    }\n    /* Custom CSS to remove padding from the specific div */\n    .mud-expand-panel-content {\n        padding: 0 !important;\n    }\n\n    .mud-expand-panel-header {\n        padding: 0 !important;\n    }\n</style>";

    /// <summary>
    /// Starts true, so the filter panel is expanded on first render.
    /// </summary>
    private bool open = true;

    public bool Open
    {
        get => open;
        // StateHasChanged is needed because the header caption and icon are computed from Open at
        // render time. Without it, a toggle from the panel or a parent would not refresh them
        // immediately.
        set
        {
            open = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Sequence numbers are literal constants tied to each call site, and Blazor's diff relies on
    /// them staying stable between renders. Keep each number unique within its builder and never
    /// compute it. Output order is the filter panel, the selected players, videos or spinner, then
    /// the style block.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudExpansionPanel>(0);
        builder.AddComponentParameter(1, "HideIcon", true);
        builder.AddComponentParameter(2, "Dense", true);
        builder.AddComponentParameter(3, "Class", "m-0 p-0 mafia-paper-filter");
        builder.AddComponentParameter(4, "HeaderClass", "d-flex align-center surface-background");
        // Expanded and ExpandedChanged form a two-way binding: the panel reports toggles through
        // the callback, and the callback goes through the Open setter.
        builder.AddComponentParameter(5, "Expanded", Open);
        builder.AddComponentParameter(6, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => Open = value));
        // TitleContent and ChildContent are RenderFragment parameters added with AddAttribute. The
        // jump from 7 to 20 leaves room for the numbers used inside RenderFilterTitle.
        builder.AddAttribute(7, "TitleContent", new RenderFragment(RenderFilterTitle));
        builder.AddAttribute(20, "ChildContent", new RenderFragment(RenderFilter));
        builder.CloseComponent();

        // The player strip, including its trailing close button, appears only once at least one
        // player has been added as a filter.
        if (PlayersToFilter.Any())
        {
            builder.OpenComponent<MudPaper>(42);
            builder.AddAttribute(43, "ChildContent", new RenderFragment(RenderSelectedPlayers));
            builder.CloseComponent();
        }

        // When not loading and PagedVideos is empty, nothing is rendered for results: no grid, no
        // pagination and no game count.
        if (!Loading)
        {
            if (PagedVideos.Any())
            {
                builder.OpenComponent<MudGrid>(78);
                builder.AddComponentParameter(79, "Class", "mt-2");
                builder.AddAttribute(80, "ChildContent", new RenderFragment(RenderVideos));
                builder.CloseComponent();
            }
        }
        else
        {
            // While loading, the spinner replaces the results entirely, so videos from the
            // previous fetch are not shown.
            builder.OpenComponent<MudItem>(109);
            builder.AddComponentParameter(110, "xs", 12);
            builder.AddAttribute(111, "ChildContent", new RenderFragment(RenderLoading));
            builder.CloseComponent();
        }

        builder.AddMarkupContent(121, Styles);
    }

    /// <summary>
    /// Caption and icon are chosen from Open on each render. When expanded, the header shows the
    /// first caption with CloseIcon; when collapsed, it shows the second caption with ExpandIcon.
    /// </summary>
    private void RenderFilterTitle(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(8);
        builder.AddComponentParameter(9, "Row", true);
        builder.AddComponentParameter(10, "Justify", Justify.Center);
        builder.AddComponentParameter(11, "AlignItems", AlignItems.Center);
        builder.AddAttribute(12, "ChildContent", new RenderFragment(content =>
        {
            content.OpenComponent<MudText>(13);
            content.AddComponentParameter(14, "Typo", Typo.h6);
            content.AddAttribute(15, "ChildContent", new RenderFragment(text =>
                text.AddContent(16, Open ? "Свернуть фильтры" : "Развернуть фильтры")));
            content.CloseComponent();
            content.AddMarkupContent(17, "\n            ");
            content.OpenComponent<MudIcon>(18);
            content.AddComponentParameter(19, "Icon", Open ? CloseIcon : ExpandIcon);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each filter value is passed with its Changed callback so VideosComponentFilter can two-way
    /// bind it. Each callback only assigns the base property; the search itself runs when the
    /// filter raises OnSearch.
    /// </summary>
    private void RenderFilter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<VideosComponentFilter>(21);
        builder.AddComponentParameter(22, "Loading", Loading);
        // OnPageChanged is called with no argument here, unlike the pagination callback, which
        // passes the chosen page.
        builder.AddComponentParameter(23, "OnSearch", EventCallback.Factory.Create(this, () => OnPageChanged()));
        builder.AddComponentParameter(24, "TournamentId", TournamentId);
        builder.AddComponentParameter(25, "OnTournamentSelected", EventCallback.Factory.Create<MafiaTournamentDto>(this, OnTournamentSelected));
        builder.AddComponentParameter(26, "OnPlayerSelected", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, AddPlayerToFilter));
        // HasGames is computed from PagedVideos, so it reflects only the page currently loaded.
        builder.AddComponentParameter(27, "HasGames", PagedVideos.Any());
        builder.AddComponentParameter(28, "FilterRange", FilterRange);
        builder.AddComponentParameter(29, "FilterRangeChanged", EventCallback.Factory.Create<DateRange>(this, value => FilterRange = value));
        builder.AddComponentParameter(30, "OrganizationsFilter", OrganizationsFilter);
        builder.AddComponentParameter(31, "OrganizationsFilterChanged", EventCallback.Factory.Create<System.Collections.Generic.IEnumerable<CalnoLix.Models.MafiaOrganizations>>(this, value => OrganizationsFilter = value));
        builder.AddComponentParameter(32, "OnlineFilter", OnlineFilter);
        builder.AddComponentParameter(33, "OnlineFilterChanged", EventCallback.Factory.Create<bool?>(this, value => OnlineFilter = value));
        builder.AddComponentParameter(34, "RatingFilter", RatingFilter);
        builder.AddComponentParameter(35, "RatingFilterChanged", EventCallback.Factory.Create<int>(this, value => RatingFilter = value));
        builder.AddComponentParameter(36, "Viewed", Viewed);
        builder.AddComponentParameter(37, "ViewedChanged", EventCallback.Factory.Create<bool?>(this, value => Viewed = value));
        builder.AddComponentParameter(38, "RefereeFilter", RefereeFilter);
        builder.AddComponentParameter(39, "RefereeFilterChanged", EventCallback.Factory.Create<int?>(this, value => RefereeFilter = value));
        builder.AddComponentParameter(40, "RolesVisible", RolesVisible);
        builder.AddComponentParameter(41, "RolesVisibleChanged", EventCallback.Factory.Create<bool>(this, value => RolesVisible = value));
        builder.CloseComponent();
    }

    private void RenderSelectedPlayers(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(44);
        builder.AddComponentParameter(45, "Spacing", 1);
        builder.AddComponentParameter(46, "Row", true);
        builder.AddComponentParameter(47, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(48, "Justify", Justify.Center);
        builder.AddComponentParameter(49, "Wrap", Wrap.Wrap);
        builder.AddAttribute(50, "ChildContent", new RenderFragment(content =>
        {
            // The same sequence numbers repeat on every iteration, and no @key is set, so Blazor
            // matches chips by position. Removing a middle player therefore updates the chips
            // after it instead of removing exactly one element.
            foreach (var player in PlayersToFilter)
            {
                content.OpenComponent<MudPaper>(51);
                content.AddComponentParameter(52, "Elevation", 1);
                content.AddComponentParameter(53, "Style", "background-color: transparent;");
                content.AddAttribute(54, "ChildContent", RenderPlayerChip(player));
                content.CloseComponent();
            }

            content.OpenComponent<MudIconButton>(71);
            content.AddComponentParameter(72, "Icon", CloseIcon);
            content.AddComponentParameter(73, "Size", Size.Large);
            content.AddComponentParameter(74, "Class", "justify-content-center align-self-center");
            content.AddComponentParameter(75, "Variant", Variant.Text);
            content.AddComponentParameter(76, "Color", Color.Primary);
            // Passes null rather than a player, unlike the per-chip button in RenderPlayerChip.
            content.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemovePlayerFromFilter(null)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that captures player, so each chip's close button removes the player it
    /// was built for.
    /// </summary>
    private RenderFragment RenderPlayerChip(MafiaPlayerInfoDto player) => builder =>
    {
        builder.OpenComponent<MudStack>(55);
        builder.AddComponentParameter(56, "Class", "d-flex flex-wrap");
        builder.AddComponentParameter(57, "Spacing", 0);
        builder.AddComponentParameter(58, "Wrap", Wrap.NoWrap);
        builder.AddAttribute(59, "ChildContent", new RenderFragment(content =>
        {
            content.OpenComponent<MudIconButton>(60);
            content.AddComponentParameter(61, "Icon", CloseIcon);
            content.AddComponentParameter(62, "Size", Size.Small);
            content.AddComponentParameter(63, "Class", "justify-content-center");
            content.AddComponentParameter(64, "Variant", Variant.Text);
            content.AddComponentParameter(65, "Color", Color.Primary);
            content.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemovePlayerFromFilter(player)));
            content.CloseComponent();
            content.AddMarkupContent(67, "\n                        ");
            content.OpenComponent<PlayerAvatarComponent>(68);
            content.AddComponentParameter(69, "OpponentPlayer", player);
            content.AddComponentParameter(70, "Size", Size.Medium);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Renders one full-width MudItem per game on the current page, then a final item holding the
    /// pagination and the game count.
    /// </summary>
    private void RenderVideos(RenderTreeBuilder builder)
    {
        foreach (var game in PagedVideos)
        {
            builder.OpenComponent<MudItem>(81);
            builder.AddComponentParameter(82, "xs", 12);
            builder.AddAttribute(83, "ChildContent", new RenderFragment(item =>
            {
                item.OpenComponent<GameVideoComponent>(84);
                item.AddComponentParameter(85, "Game", game);
                item.AddComponentParameter(86, "CurrentUserEmail", CurrentUserEmail);
                item.AddComponentParameter(87, "RolesVisible", RolesVisible);
                item.AddComponentParameter(88, "TournamentUrlTemplate", TournamentUrlTemplate);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudItem>(89);
        builder.AddComponentParameter(90, "xs", 12);
        builder.AddComponentParameter(91, "Class", "d-flex flex-wrap justify-content-around");
        builder.AddAttribute(92, "ChildContent", new RenderFragment(item =>
        {
            item.OpenComponent<MudStack>(93);
            item.AddComponentParameter(94, "Row", true);
            item.AddComponentParameter(95, "Spacing", 1);
            item.AddComponentParameter(96, "AlignItems", AlignItems.Center);
            item.AddAttribute(97, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<MudPagination>(98);
                // SelectedChanged forwards the chosen page number to OnPageChanged. Selected is
                // not written here, so the highlighted page changes only when the base updates
                // CurrentPage.
                content.AddComponentParameter(99, "Selected", CurrentPage);
                content.AddComponentParameter(100, "Count", TotalPagesCount);
                content.AddComponentParameter(101, "SelectedChanged", EventCallback.Factory.Create<int>(this, (int page) => OnPageChanged(page)));
                content.AddComponentParameter(102, "Class", "align-self-center");
                content.CloseComponent();
                content.AddMarkupContent(103, "\n                    ");
                content.OpenComponent<MudText>(104);
                content.AddComponentParameter(105, "Typo", Typo.subtitle2);
                content.AddAttribute(106, "ChildContent", new RenderFragment(text =>
                {
                    text.AddMarkupContent(107, "Всего игр: ");
                    // AddContent renders the count as encoded text, while the label before it is
                    // added as raw markup.
                    text.AddContent(108, TotalGamesCount);
                }));
                content.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Reached only while Loading is true, so Indeterminate is always true here and the spinner
    /// animates without a value.
    /// </summary>
    private void RenderLoading(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(112);
        builder.AddComponentParameter(113, "Width", "100%");
        builder.AddComponentParameter(114, "Elevation", 0);
        builder.AddComponentParameter(115, "Class", "d-flex flex-wrap justify-content-center");
        builder.AddAttribute(116, "ChildContent", new RenderFragment(paper =>
        {
            paper.OpenComponent<MudProgressCircular>(117);
            paper.AddComponentParameter(118, "Color", Color.Primary);
            paper.AddComponentParameter(119, "Size", Size.Large);
            paper.AddComponentParameter(120, "Indeterminate", Loading);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
