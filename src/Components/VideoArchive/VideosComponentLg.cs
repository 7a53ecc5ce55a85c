/*
 * Builds a wide-layout video-archive view directly on the render tree: a filter panel, an optional
 * strip of selected players, and then either a grid of game cards with pagination or a loading
 * spinner. The filter values are passed down with matching Changed callbacks that write back into
 * the inherited properties. Search, tournament, player and page events go to inherited handlers.
 * Each render reads Loading, PagedVideos and PlayersToFilter to decide which sections appear. A
 * style block follows every branch and supplies the class the player strip uses for horizontal
 * scrolling.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Components.VideoArchive
{
    /// <summary>
    /// Adds no state or lifecycle of its own: every value and handler it renders comes from
    /// BaseVideoArchiveComponent, and only the render tree is overridden here.
    /// </summary>
    public class VideosComponentLg : BaseVideoArchiveComponent
    {
        #region Component Build

        /// <summary>
        /// Sequence numbers are fixed literals tied to each source location so the renderer can
        /// diff one render against the next. Inside loops the same numbers repeat for every
        /// iteration.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<VideosComponentFilter>(0);
            builder.AddComponentParameter(1, "Loading", Loading);
            // OnSearch is bound to the parameterless OnPageChanged overload, while the pager at
            // the bottom uses the overload that takes a page number.
            builder.AddComponentParameter(2, "OnSearch", EventCallback.Factory.Create(this, new Func<Task>(OnPageChanged)));
            builder.AddComponentParameter(3, "TournamentId", TournamentId);
            builder.AddComponentParameter(4, "OnTournamentSelected", EventCallback.Factory.Create<MafiaTournamentDto>(this, OnTournamentSelected));
            builder.AddComponentParameter(5, "OnPlayerSelected", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, AddPlayerToFilter));
            // HasGames is computed from the current page list at render time, so the filter sees
            // false whenever PagedVideos is empty, including while results are reloading.
            builder.AddComponentParameter(6, "HasGames", PagedVideos.Any());
            builder.AddComponentParameter(7, "FilterRange", FilterRange);
            // Each filter follows the value plus ValueChanged pair: the child gets the current
            // value, and its callback assigns the new one to the inherited property, which the
            // next render passes back down.
            builder.AddComponentParameter(8, "FilterRangeChanged", EventCallback.Factory.Create<DateRange>(this, value => FilterRange = value));
            builder.AddComponentParameter(9, "OrganizationsFilter", OrganizationsFilter);
            builder.AddComponentParameter(10, "OrganizationsFilterChanged", EventCallback.Factory.Create<IEnumerable<MafiaOrganizations>>(this, value => OrganizationsFilter = value));
            builder.AddComponentParameter(11, "OnlineFilter", OnlineFilter);
            builder.AddComponentParameter(12, "OnlineFilterChanged", EventCallback.Factory.Create<bool?>(this, value => OnlineFilter = value));
            builder.AddComponentParameter(13, "RatingFilter", RatingFilter);
            builder.AddComponentParameter(14, "RatingFilterChanged", EventCallback.Factory.Create<int>(this, value => RatingFilter = value));
            builder.AddComponentParameter(15, "Viewed", Viewed);
            builder.AddComponentParameter(16, "ViewedChanged", EventCallback.Factory.Create<bool?>(this, value => Viewed = value));
            builder.AddComponentParameter(17, "RefereeFilter", RefereeFilter);
            builder.AddComponentParameter(18, "RefereeFilterChanged", EventCallback.Factory.Create<int?>(this, value => RefereeFilter = value));
            builder.AddComponentParameter(19, "RolesVisible", RolesVisible);
            builder.AddComponentParameter(20, "RolesVisibleChanged", EventCallback.Factory.Create<bool>(this, value => RolesVisible = value));
            builder.CloseComponent();

            // The strip of selected players is rendered only when at least one player has been
            // added. With an empty list, nothing appears between the filter and the results.
            if (PlayersToFilter.Any())
            {
                builder.OpenComponent<MudPaper>(21);
                builder.AddComponentParameter(22, "Class", "mt-2");
                builder.AddComponentParameter(23, "Elevation", 3);
                // Child content is passed as a RenderFragment attribute; every nested lambda
                // writes to its own builder parameter, not to the outer builder.
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(paperContent =>
                {
                    paperContent.OpenComponent<MudStack>(25);
                    paperContent.AddComponentParameter(26, "Spacing", 1);
                    paperContent.AddComponentParameter(27, "Row", true);
                    paperContent.AddComponentParameter(28, "AlignItems", (AlignItems?)AlignItems.Center);
                    paperContent.AddComponentParameter(29, "Justify", (Justify?)Justify.FlexStart);
                    // scrollable-stack is defined in the style block at the end; it lets a long
                    // row of players scroll sideways instead of wrapping.
                    paperContent.AddComponentParameter(30, "Class", "pa-2 scrollable-stack");
                    paperContent.AddAttribute(31, "ChildContent", (RenderFragment)(stackContent =>
                    {
                        // The foreach variable is a fresh variable per iteration, so the remove
                        // callback built below captures the player of its own chip, not the last
                        // one.
                        foreach (var player in PlayersToFilter)
                        {
                            stackContent.OpenComponent<MudPaper>(32);
                            stackContent.AddComponentParameter(33, "Elevation", 1);
                            stackContent.AddAttribute(34, "ChildContent", (RenderFragment)(playerPaperContent =>
                            {
                                playerPaperContent.OpenComponent<MudStack>(35);
                                playerPaperContent.AddComponentParameter(36, "Class", "d-flex flex-wrap");
                                playerPaperContent.AddComponentParameter(37, "Spacing", 0);
                                playerPaperContent.AddComponentParameter(38, "Row", true);
                                playerPaperContent.AddComponentParameter(39, "Wrap", (Wrap?)Wrap.NoWrap);
                                playerPaperContent.AddComponentParameter(40, "AlignItems", (AlignItems?)AlignItems.Center);
                                playerPaperContent.AddAttribute(41, "ChildContent", (RenderFragment)(playerStackContent =>
                                {
                                    playerStackContent.OpenComponent<MudIconButton>(42);
                                    playerStackContent.AddComponentParameter(43, "Icon", Icons.Material.Filled.Close);
                                    playerStackContent.AddComponentParameter(44, "Size", Size.Small);
                                    playerStackContent.AddComponentParameter(45, "Variant", Variant.Text);
                                    playerStackContent.AddComponentParameter(46, "Color", Color.Primary);
                                    // The small close button removes only this chip's player by
                                    // passing that captured instance to RemovePlayerFromFilter.
                                    playerStackContent.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemovePlayerFromFilter(player)));
                                    playerStackContent.CloseComponent();
                                    // The newline emits whitespace between the button and the
                                    // avatar, as a line break between tags in markup would.
                                    playerStackContent.AddMarkupContent(48, "\n");
                                    playerStackContent.OpenComponent<PlayerAvatarComponent>(49);
                                    playerStackContent.AddComponentParameter(50, "OpponentPlayer", player);
                                    playerStackContent.AddComponentParameter(51, "Size", Size.Medium);
                                    playerStackContent.CloseComponent();
                                }));
                                playerPaperContent.CloseComponent();
                            }));
                            stackContent.CloseComponent();
                        }

                        // After all chips comes one larger close button, rendered once per strip,
                        // not once per player.
                        stackContent.OpenComponent<MudIconButton>(52);
                        stackContent.AddComponentParameter(53, "Icon", Icons.Material.Filled.Close);
                        stackContent.AddComponentParameter(54, "Size", Size.Large);
                        stackContent.AddComponentParameter(55, "Variant", Variant.Text);
                        stackContent.AddComponentParameter(56, "Color", Color.Primary);
                        // Passes null instead of a player, so the result depends on how
                        // RemovePlayerFromFilter treats a null argument.
                        stackContent.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemovePlayerFromFilter(null)));
                        stackContent.CloseComponent();
                    }));
                    paperContent.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // While Loading is false, the grid appears only if the page has videos. An empty page
            // renders no grid, no pager and no message, leaving only the filter, player strip and
            // styles.
            if (!Loading)
            {
                if (PagedVideos.Any())
                {
                    builder.OpenComponent<MudGrid>(58);
                    builder.AddComponentParameter(59, "Class", "mt-2");
                    builder.AddAttribute(60, "ChildContent", (RenderFragment)(gridContent =>
                    {
                        // An indexed loop over PagedVideos builds one grid item per video on the
                        // current page.
                        for (int i = 0; i < PagedVideos.Count; i++)
                        {
                            // Copying the element into a loop-local variable matters: a lambda
                            // that read PagedVideos[i] would capture the shared i, which equals
                            // Count by the time the fragment runs.
                            var game = PagedVideos[i];
                            gridContent.OpenComponent<MudItem>(61);
                            // On a 12-column grid this gives one card per row on xs (12/12), two
                            // on sm (12/6) and three from md up (12/4); a page of 7 videos at md
                            // makes rows of 3, 3 and 1.
                            gridContent.AddComponentParameter(62, "xs", 12);
                            gridContent.AddComponentParameter(63, "sm", 6);
                            gridContent.AddComponentParameter(64, "md", 4);
                            gridContent.AddAttribute(65, "ChildContent", (RenderFragment)(itemContent =>
                            {
                                itemContent.OpenComponent<GameVideoComponent>(66);
                                itemContent.AddComponentParameter(67, "Game", game);
                                itemContent.AddComponentParameter(68, "CurrentUserEmail", CurrentUserEmail);
                                // Cards get the same RolesVisible value that the filter toggles,
                                // so changing that switch affects every card on the next render.
                                itemContent.AddComponentParameter(69, "RolesVisible", RolesVisible);
                                itemContent.AddComponentParameter(70, "TournamentUrlTemplate", TournamentUrlTemplate);
                                itemContent.CloseComponent();
                            }));
                            gridContent.CloseComponent();
                        }

                        // The footer is a full-width grid item placed after the cards, so it
                        // always starts on its own row below them.
                        gridContent.OpenComponent<MudItem>(71);
                        gridContent.AddComponentParameter(72, "xs", 12);
                        gridContent.AddComponentParameter(73, "Class", "d-flex flex-wrap justify-content-around");
                        gridContent.AddAttribute(74, "ChildContent", (RenderFragment)(footerContent =>
                        {
                            footerContent.OpenComponent<MudStack>(75);
                            footerContent.AddComponentParameter(76, "Row", true);
                            footerContent.AddComponentParameter(77, "Spacing", 1);
                            footerContent.AddComponentParameter(78, "AlignItems", (AlignItems?)AlignItems.Center);
                            footerContent.AddAttribute(79, "ChildContent", (RenderFragment)(footerStackContent =>
                            {
                                footerStackContent.OpenComponent<MudPagination>(80);
                                // Selected shows CurrentPage and Count limits the pager to
                                // TotalPagesCount; choosing a page calls OnPageChanged with the
                                // chosen number.
                                footerStackContent.AddComponentParameter(81, "Selected", CurrentPage);
                                footerStackContent.AddComponentParameter(82, "Count", TotalPagesCount);
                                footerStackContent.AddComponentParameter(83, "SelectedChanged", EventCallback.Factory.Create<int>(this, (int v) => OnPageChanged(v)));
                                footerStackContent.AddComponentParameter(84, "Class", "align-self-center");
                                footerStackContent.CloseComponent();
                                footerStackContent.AddMarkupContent(85, "\n");
                                footerStackContent.OpenComponent<MudText>(86);
                                footerStackContent.AddComponentParameter(87, "Typo", Typo.subtitle2);
                                footerStackContent.AddAttribute(88, "ChildContent", (RenderFragment)(textContent =>
                                {
                                    // The label is followed by TotalGamesCount, which can differ
                                    // from the number of cards shown, since only the current page
                                    // is rendered.
                                    textContent.AddMarkupContent(89, "Всего игр: ");
                                    textContent.AddContent(90, TotalGamesCount);
                                }));
                                footerStackContent.CloseComponent();
                            }));
                            footerContent.CloseComponent();
                        }));
                        gridContent.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
            else
            {
                // The loading branch replaces the whole results area, so during a load neither the
                // player cards nor the pager are shown, only a centred spinner.
                builder.OpenComponent<MudItem>(91);
                builder.AddComponentParameter(92, "xs", 12);
                builder.AddAttribute(93, "ChildContent", (RenderFragment)(loadingItemContent =>
                {
                    loadingItemContent.OpenComponent<MudPaper>(94);
                    loadingItemContent.AddComponentParameter(95, "Width", "100%");
                    loadingItemContent.AddComponentParameter(96, "Elevation", 0);
                    loadingItemContent.AddComponentParameter(97, "Class", "d-flex flex-wrap justify-content-center");
                    loadingItemContent.AddAttribute(98, "ChildContent", (RenderFragment)(loadingPaperContent =>
                    {
                        loadingPaperContent.OpenComponent<MudProgressCircular>(99);
                        loadingPaperContent.AddComponentParameter(100, "Color", Color.Primary);
                        loadingPaperContent.AddComponentParameter(101, "Size", Size.Large);
                        // Indeterminate is bound to Loading, which is always true in this branch,
                        // so the spinner animates continuously rather than showing a value.
                        loadingPaperContent.AddComponentParameter(102, "Indeterminate", Loading);
                        loadingPaperContent.CloseComponent();
                    }));
                    loadingItemContent.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Emitted on every render after whichever branch ran: it hides elements with the
            // column-options class and defines scrollable-stack for the player strip.
            builder.AddMarkupContent(103, "<style>\n    .column-options {\n        display: none !important;\n    }\n\n    .scrollable-stack {\n        overflow-x: auto; /* Enable horizontal scrolling */\n        display: flex; /* Maintain the flex layout */\n    }\n</style>");
        }

        #endregion
    }
}
