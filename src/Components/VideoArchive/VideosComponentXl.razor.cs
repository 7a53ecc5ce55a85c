/*
 * Builds the archive view by hand in a render tree: a filter panel two-way bound to this
 * component's filter properties, an optional strip of selected players, then either a grid of game
 * cards with pagination or a loading spinner. All data comes from inherited members such as
 * PagedVideos, PlayersToFilter, Loading and the page counters. Every user action is routed back to
 * inherited handlers: OnPageChanged, AddPlayerToFilter, RemovePlayerFromFilter and
 * OnTournamentSelected. Nothing is fetched here, so each render only reflects the inherited state
 * at that moment, and a style block is appended after everything else.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Concurrent;
using CalnoLix.Models;
using System.Net.Http.Json;
using Blazored.LocalStorage;
using CalnoLix.Models.DTOs;

namespace CalnoLix.WebUI.Components.VideoArchive;

/// <summary>
/// Declares no fields or methods beyond BuildRenderTree, so any new value referenced in the tree
/// has to exist on the base class or be added here first.
/// </summary>
public class VideosComponentXl : BaseVideoArchiveComponent
{
    /// <summary>
    /// The literal numbers passed to each builder call identify that call site for Blazor's diffing
    /// between renders. They must stay constant and increase through the method. New calls need
    /// fresh unused numbers, and the same number is correctly reused on every pass through a loop.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // The filter panel is always rendered first, even while loading, so filter values stay
        // editable during a fetch.
        builder.OpenComponent<VideosComponentFilter>(0);
        builder.AddComponentParameter(1, "Loading", Loading);
        // A search goes through the same OnPageChanged handler as paging, but with no page
        // argument.
        builder.AddComponentParameter(2, "OnSearch", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnPageChanged()));
        builder.AddComponentParameter(3, "TournamentId", TournamentId);
        builder.AddComponentParameter(4, "OnTournamentSelected", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CalnoLix.Models.DTOs.MafiaTournamentDto>(this, OnTournamentSelected));
        builder.AddComponentParameter(5, "OnPlayerSelected", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CalnoLix.Models.DTOs.MafiaPlayerInfoDto>(this, AddPlayerToFilter));
        // Evaluated on each render, so the filter sees whether the current page holds any games
        // rather than a value cached from an earlier load.
        builder.AddComponentParameter(6, "HasGames", PagedVideos.Any());
        builder.AddComponentParameter(7, "FilterRange", FilterRange);
        // Each value/Changed pair through sequence 20 forms a two-way binding. The current
        // property value is passed down, and the callback writes the child's new value straight
        // back into the property. CreateInferredEventCallback takes the value type from its last
        // argument, the current property value.
        builder.AddComponentParameter(8, "FilterRangeChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => FilterRange = __value, FilterRange)));
        builder.AddComponentParameter(9, "OrganizationsFilter", OrganizationsFilter);
        builder.AddComponentParameter(10, "OrganizationsFilterChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => OrganizationsFilter = __value, OrganizationsFilter)));
        builder.AddComponentParameter(11, "OnlineFilter", OnlineFilter);
        builder.AddComponentParameter(12, "OnlineFilterChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => OnlineFilter = __value, OnlineFilter)));
        builder.AddComponentParameter(13, "RatingFilter", RatingFilter);
        builder.AddComponentParameter(14, "RatingFilterChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RatingFilter = __value, RatingFilter)));
        builder.AddComponentParameter(15, "Viewed", Viewed);
        builder.AddComponentParameter(16, "ViewedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Viewed = __value, Viewed)));
        builder.AddComponentParameter(17, "RefereeFilter", RefereeFilter);
        builder.AddComponentParameter(18, "RefereeFilterChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RefereeFilter = __value, RefereeFilter)));
        builder.AddComponentParameter(19, "RolesVisible", RolesVisible);
        builder.AddComponentParameter(20, "RolesVisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RolesVisible = __value, RolesVisible)));
        builder.CloseComponent();
        
       // The selected-player strip is skipped entirely when PlayersToFilter is empty, so no empty
       // paper is left above the grid.
       if (PlayersToFilter.Any())
       {
         builder.OpenComponent<MudPaper>(21);
         builder.AddComponentParameter(22, "Class", "mt-2");
         builder.AddComponentParameter(23, "Elevation", 3);
         builder.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
         {
           __builder2.OpenComponent<MudStack>(25);
           __builder2.AddComponentParameter(26, "Spacing", 1);
           __builder2.AddComponentParameter(27, "Row", true);
           __builder2.AddComponentParameter(28, "AlignItems", AlignItems.Center);
           __builder2.AddComponentParameter(29, "Justify", Justify.FlexStart);
           // scrollable-stack is defined in the style block at the end of this method, and it lets
           // many selected players scroll sideways in one row.
           __builder2.AddComponentParameter(30, "Class", "pa-2 scrollable-stack");
           __builder2.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
           {
             // Since C# 5 a foreach variable is fresh on each pass, so each remove button's lambda
             // captures its own player.
             foreach (var player in PlayersToFilter)
             {
               __builder3.OpenComponent<MudPaper>(32);
               __builder3.AddComponentParameter(33, "Elevation", 1);
               __builder3.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
               {
                 __builder4.OpenComponent<MudStack>(35);
                 __builder4.AddComponentParameter(36, "Class", "d-flex flex-wrap");
                 __builder4.AddComponentParameter(37, "Spacing", 0);
                 __builder4.AddComponentParameter(38, "Row", true);
                 // NoWrap keeps each remove button beside its avatar instead of dropping below it.
                 __builder4.AddComponentParameter(39, "Wrap", Wrap.NoWrap);
                 __builder4.AddComponentParameter(40, "AlignItems", AlignItems.Center);
                 __builder4.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                 {
                   __builder5.OpenComponent<MudIconButton>(42);
                   __builder5.AddComponentParameter(43, "Icon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z""/>");
                   __builder5.AddComponentParameter(44, "Size", Size.Small);
                   __builder5.AddComponentParameter(45, "Variant", Variant.Text);
                   __builder5.AddComponentParameter(46, "Color", Color.Primary);
                   // Removes only the player of this chip.
                   __builder5.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemovePlayerFromFilter(player)));
                   __builder5.CloseComponent();
                   __builder5.AddMarkupContent(48, "\n                        ");
                   __builder5.OpenComponent<CalnoLix.WebUI.Components.Players.PlayerAvatarComponent>(49);
                   __builder5.AddComponentParameter(50, "OpponentPlayer", player);
                   __builder5.AddComponentParameter(51, "Size", Size.Medium);
                   __builder5.CloseComponent();
                 }));
                 __builder4.CloseComponent();
               }));
               __builder3.CloseComponent();
             }
             // Rendered once after the loop, this larger button calls RemovePlayerFromFilter with
             // null instead of a specific player.
             __builder3.OpenComponent<MudIconButton>(52);
             __builder3.AddComponentParameter(53, "Icon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z""/>");
             __builder3.AddComponentParameter(54, "Size", Size.Large);
             __builder3.AddComponentParameter(55, "Variant", Variant.Text);
             __builder3.AddComponentParameter(56, "Color", Color.Primary);
             __builder3.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemovePlayerFromFilter(null)));
             __builder3.CloseComponent();
           }));
           __builder2.CloseComponent();
         }));
         builder.CloseComponent();
       }
        
       // When not loading and PagedVideos is empty, neither branch below renders anything, leaving
       // only the filter, any player chips and the style block.
       if (!Loading)
       {
         if (PagedVideos.Any())
         {
           builder.OpenComponent<MudGrid>(58);
           builder.AddComponentParameter(59, "Class", "mt-2");
           builder.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
           {
             // Render fragments run after this loop finishes, when MudItem renders its content.
             for (var i = 0; i < PagedVideos.Count; i++)
             {
               // Copying the item into a local is required. The lambda below would otherwise
               // capture the shared loop counter i, which equals PagedVideos.Count by the time it
               // runs and would index past the end.
               var game = PagedVideos[i];
               __builder2.OpenComponent<MudItem>(61);
               // On MudGrid's twelve-column layout these spans give one card per row on xs, two on
               // sm, three on md and four on xl. For example, ten games at md fill three rows of
               // three plus one card.
               __builder2.AddComponentParameter(62, "xs", 12);
               __builder2.AddComponentParameter(63, "sm", 6);
               __builder2.AddComponentParameter(64, "md", 4);
               __builder2.AddComponentParameter(65, "xl", 3);
               __builder2.AddAttribute(66, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
               {
                 __builder3.OpenComponent<GameVideoComponent>(67);
                 __builder3.AddComponentParameter(68, "Game", game);
                 __builder3.AddComponentParameter(69, "CurrentUserEmail", CurrentUserEmail);
                 __builder3.AddComponentParameter(70, "RolesVisible", RolesVisible);
                 __builder3.AddComponentParameter(71, "TournamentUrlTemplate", TournamentUrlTemplate);
                 __builder3.CloseComponent();
               }));
               __builder2.CloseComponent();
             }
             // Spans all twelve columns on every size, so pagination always sits on its own row
             // below the last card.
             __builder2.OpenComponent<MudItem>(72);
             __builder2.AddComponentParameter(73, "xs", 12);
             __builder2.AddComponentParameter(74, "Class", "d-flex flex-wrap justify-content-around");
             __builder2.AddAttribute(75, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
             {
               __builder3.OpenComponent<MudStack>(76);
               __builder3.AddComponentParameter(77, "Row", true);
               __builder3.AddComponentParameter(78, "Spacing", 1);
               __builder3.AddComponentParameter(79, "AlignItems", AlignItems.Center);
               __builder3.AddAttribute(80, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
               {
                 __builder4.OpenComponent<MudPagination>(81);
                 __builder4.AddComponentParameter(82, "Selected", CurrentPage);
                 __builder4.AddComponentParameter(83, "Count", TotalPagesCount);
                 // The chosen page number is passed to OnPageChanged, and the new page comes back
                 // through CurrentPage on the next render.
                 __builder4.AddComponentParameter(84, "SelectedChanged", EventCallback.Factory.Create<int>(this, (int v) => OnPageChanged(v)));
                 __builder4.AddComponentParameter(85, "Class", "align-self-center");
                 __builder4.CloseComponent();
                 __builder4.AddMarkupContent(86, "\n                    ");
                 __builder4.OpenComponent<MudText>(87);
                 __builder4.AddComponentParameter(88, "Typo", Typo.subtitle2);
                 __builder4.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                 {
                   __builder5.AddMarkupContent(90, "Всего игр: ");
                   // Shows TotalGamesCount after the label text, independently of how many items
                   // PagedVideos holds on this page.
                   __builder5.AddContent(91, TotalGamesCount);
                 }));
                 __builder4.CloseComponent();
               }));
               __builder3.CloseComponent();
             }));
             __builder2.CloseComponent();
           }));
           builder.CloseComponent();
         }
       }
       else
       {
         // Shown only while Loading is true; the grid and pagination are not rendered at all
         // during that time.
         builder.OpenComponent<MudItem>(92);
         builder.AddComponentParameter(93, "xs", 12);
         builder.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
         {
           __builder2.OpenComponent<MudPaper>(95);
           __builder2.AddComponentParameter(96, "Width", "100%");
           __builder2.AddComponentParameter(97, "Elevation", 0);
           __builder2.AddComponentParameter(98, "Class", "d-flex flex-wrap justify-content-center");
           __builder2.AddAttribute(99, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
           {
             __builder3.OpenComponent<MudProgressCircular>(100);
             __builder3.AddComponentParameter(101, "Color", Color.Primary);
             __builder3.AddComponentParameter(102, "Size", Size.Large);
             // Bound to Loading, which is always true inside this branch, so the spinner is always
             // animated when shown.
             __builder3.AddComponentParameter(103, "Indeterminate", Loading);
             __builder3.CloseComponent();
           }));
           __builder2.CloseComponent();
         }));
         builder.CloseComponent();
       }
    // Emitted on every render after all other content and in every branch. It hides elements with
    // the column-options class and gives scrollable-stack horizontal scrolling.
    builder.AddMarkupContent(104, "<style>\n    .column-options {\n        display: none !important;\n    }\n\n    .scrollable-stack {\n        overflow-x: auto; /* Enable horizontal scrolling */\n        display: flex; /* Maintain the flex layout */\n    }\n</style>");
  }
}
