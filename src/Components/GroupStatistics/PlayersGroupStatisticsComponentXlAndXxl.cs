/*
 * Renders the group-statistics page for a chosen set of players at the lg and xl breakpoints. The
 * page has a filter bar, then one of three bodies, then an optional loading indicator. The filter
 * bar has a player search, fill-from-tournament, date range, online/offline toggle, organizations
 * multi-select and the player strip. All filter state lives in inherited members that the controls
 * read and write through two-way bindings or callbacks. Which body is shown depends on DataLoaded,
 * then on PlayersToCompare and Locked, then on CurrentUser: the loaded statistics and tabs, a form
 * to order a private rating, or the user's list of paid requests. Every event callback is created
 * with this component as receiver, so each handled event re-renders the page from the updated
 * state.
 */
using CalnoLix.EloFormulas;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Charts;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.PaidRequests;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.TournamentPromo;
using CalnoLix.WebUI.Components.Tournaments;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GroupStatistics
{
    /// <summary>
    /// Adds only markup; the filter state, data loading and handlers it binds to are inherited from
    /// BasePlayersGroupStatisticsComponent.
    /// </summary>
    public class PlayersGroupStatisticsComponentXlAndXxl : BasePlayersGroupStatisticsComponent
    {
        /// <summary>
        /// The numeric first argument of each Open/Add call is a sequence number that Blazor's
        /// diffing uses to match frames between renders. Each one must stay a unique constant
        /// within its builder, including inside loops and conditional blocks, or frames are matched
        /// wrongly and components lose their state.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The filter bar is always rendered, whatever data has been loaded, so the user can
            // change the selection at any time unless Locked disables the controls.
            __builder.OpenComponent<MudBlazor.MudPaper>(0);
            __builder.AddComponentParameter(1, "Class", "mafia-paper-filter");
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // MudGrid splits its width into 12 columns. At lg and xl the six items take
                // 2+2+3+1+3+1 = 12 and fit on one row. At xs they pair as 6+6, 9+3 and 10+2,
                // giving three full rows, and the player strip's xs 12 starts its own row.
                __builder2.OpenComponent<MudBlazor.MudGrid>(3);
                __builder2.AddComponentParameter(4, "Spacing", 2);
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudItem>(6);
                    __builder3.AddComponentParameter(7, "xs", 6);
                    __builder3.AddComponentParameter(8, "lg", 2);
                    __builder3.AddComponentParameter(9, "xl", 2);
                    __builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // The player search is not clearable. It acts as a one-shot picker: each
                        // chosen player is handed to AddPlayerToFilter instead of being held as a
                        // bound value.
                        __builder4.OpenComponent<CalnoLix.WebUI.Components.Common.SearchPlayerComponent>(11);
                        __builder4.AddComponentParameter(12, "Clearable", false);
                        // The callback is synchronous. When AddPlayerToFilter returns, the page
                        // re-renders and the new PlayersToCompare is drawn in the player strip
                        // below.
                        __builder4.AddComponentParameter(13, "PlayerChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CalnoLix.Models.DTOs.MafiaPlayerInfoDto>(this, (Action<CalnoLix.Models.DTOs.MafiaPlayerInfoDto>)((CalnoLix.Models.DTOs.MafiaPlayerInfoDto v) =>
                        {
                            AddPlayerToFilter(v);
                        })));
                        __builder4.AddComponentParameter(14, "Variant", global::MudBlazor.Variant.Outlined);
                        // While Locked is true, this and every other filter input are disabled, so
                        // the selection shown cannot be changed from this bar.
                        __builder4.AddComponentParameter(15, "Disabled", Locked);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(16, "\n        ");
                    __builder3.OpenComponent<MudBlazor.MudItem>(17);
                    __builder3.AddComponentParameter(18, "xs", 6);
                    __builder3.AddComponentParameter(19, "lg", 2);
                    __builder3.AddComponentParameter(20, "xl", 2);
                    __builder3.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(22);
                        __builder4.AddComponentParameter(23, "Row", true);
                        __builder4.AddComponentParameter(24, "Spacing", 1);
                        __builder4.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            // Picking a tournament fills the filter from that tournament's
                            // participants, as the label says ("fill by tournament").
                            __builder5.OpenComponent<CalnoLix.WebUI.Components.Tournaments.SearchTournamentComponent>(26);
                            // The handler is async and awaits LoadTournamentParticipantsToFilter.
                            // The EventCallback re-renders once the synchronous part finishes and
                            // again when the task completes, so the player strip reflects the
                            // loaded participants.
                            __builder5.AddComponentParameter(27, "TournamentChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CalnoLix.Models.DTOs.MafiaTournamentDto>(this, (async (CalnoLix.Models.DTOs.MafiaTournamentDto v) =>
                            {
                                await LoadTournamentParticipantsToFilter(v);
                            })
                            ));
                            __builder5.AddComponentParameter(28, "Variant", global::MudBlazor.Variant.Outlined);
                            __builder5.AddComponentParameter(29, "Label", "Заполнить по турниру");
                            __builder5.AddComponentParameter(30, "Disabled", Locked);
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(31, "\n        ");
                    __builder3.OpenComponent<MudBlazor.MudItem>(32);
                    __builder3.AddComponentParameter(33, "xs", 9);
                    __builder3.AddComponentParameter(34, "lg", 3);
                    __builder3.AddComponentParameter(35, "xl", 3);
                    __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Only the start date is editable. The end date is disabled and not
                        // required, and its helper text reads "Auto-update" beside "Statistics
                        // from" on the start.
                        __builder4.OpenComponent<CalnoLix.WebUI.Components.Common.MyDateRangeComponent>(37);
                        __builder4.AddComponentParameter(38, "Class", "ml-1");
                        __builder4.AddComponentParameter(39, "HelperTextStart", "Статистика от");
                        __builder4.AddComponentParameter(40, "HelperTextEnd", "Автообновление");
                        __builder4.AddComponentParameter(41, "Variant", Variant.Outlined);
                        __builder4.AddComponentParameter(42, "EndRequired", false);
                        __builder4.AddComponentParameter(43, "EndDisabled", true);
                        __builder4.AddComponentParameter(44, "Disabled", Locked);
                        __builder4.AddComponentParameter(45, "FilterRange", FilterRange);
                        // A two-way binding: the inferred callback assigns the picked range to
                        // FilterRange and then re-renders. No reload is started here, so any use
                        // of the new range happens in code that reads FilterRange.
                        __builder4.AddComponentParameter(46, "FilterRangeChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::MudBlazor.DateRange>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => FilterRange = __value, FilterRange)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(47, "    \n        ");
                    __builder3.OpenComponent<MudBlazor.MudItem>(48);
                    __builder3.AddComponentParameter(49, "xs", 3);
                    __builder3.AddComponentParameter(50, "lg", 1);
                    __builder3.AddComponentParameter(51, "xl", 1);
                    __builder3.AddComponentParameter(52, "Class", "d-flex flex-wrap justify-center");
                    __builder3.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudChip<string>>(54);
                        // The chip is a three-state toggle over the nullable OnlineFilter, which
                        // is bound to nothing else in this file.
                        __builder4.AddComponentParameter(55, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Action)(() =>
                        {
                            // Cycles null → true → false → null. With no value it becomes true.
                            // With true, the inner test !Value is false, so it becomes false. With
                            // false, !Value is true, so it becomes null again.
                            OnlineFilter = (!OnlineFilter.HasValue
                                ? true
                                : !OnlineFilter.Value
                                    ? default(bool?)
                                    : false);
                        })
                        ));
                        __builder4.AddComponentParameter(56, "Class", "align-self-center");
                        __builder4.AddComponentParameter(57, "Disabled", Locked);
                        __builder4.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudText>(59);
                            __builder5.AddComponentParameter(60, "Typo", global::MudBlazor.Typo.h6);
                            __builder5.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Shows the current state as "On+Off" for null, "Online" for true
                                // and "Offline" for false, so the label always names the value the
                                // next click will replace.
                                __builder6.AddContent(62, OnlineFilter.HasValue ? OnlineFilter.Value ? "Online" : "Offline" : "On+Off");
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(63, "\n            ");
                        __builder4.OpenComponent<MudBlazor.MudText>(64);
                        __builder4.AddComponentParameter(65, "Typo", global::MudBlazor.Typo.caption);
                        __builder4.AddComponentParameter(66, "Align", global::MudBlazor.Align.Center);
                        __builder4.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            // A fixed caption under the chip; it does not change with the state.
                            __builder5.AddContent(68, "online/offline");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(69, "    \n        ");
                    __builder3.OpenComponent<MudBlazor.MudItem>(70);
                    __builder3.AddComponentParameter(71, "xs", 10);
                    __builder3.AddComponentParameter(72, "lg", 3);
                    __builder3.AddComponentParameter(73, "xl", 3);
                    __builder3.AddAttribute(74, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Multi-select: OrganizationsFilter holds a set of MafiaOrganizations
                        // rather than one value. The caption reads "Only count games in
                        // organizations".
                        __builder4.OpenComponent<CalnoLix.WebUI.Components.Common.SelectOrganizationDropdownComponent>(75);
                        __builder4.AddComponentParameter(76, "SelectionMode", global::MudBlazor.SelectionMode.MultiSelection);
                        __builder4.AddComponentParameter(77, "Caption", "Учитывать только игры в организациях");
                        __builder4.AddComponentParameter(78, "Disabled", Locked);
                        __builder4.AddComponentParameter(79, "OrganizationsFilter", OrganizationsFilter);
                        // A two-way binding like FilterRange: the new selection is assigned to
                        // OrganizationsFilter, followed by a re-render only.
                        __builder4.AddComponentParameter(80, "OrganizationsFilterChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<IEnumerable<global::CalnoLix.Models.MafiaOrganizations>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => OrganizationsFilter = __value, OrganizationsFilter)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(81, "    \n        ");
                    __builder3.OpenComponent<MudBlazor.MudItem>(82);
                    __builder3.AddComponentParameter(83, "xs", 2);
                    __builder3.AddComponentParameter(84, "lg", 1);
                    __builder3.AddComponentParameter(85, "xl", 1);
                    __builder3.AddComponentParameter(86, "Class", "d-flex flex-wrap justify-end");
                    __builder3.AddAttribute(87, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(88);
                        __builder4.AddComponentParameter(89, "Row", true);
                        __builder4.AddComponentParameter(90, "Spacing", 1);
                        __builder4.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            // The back button appears only in the locked view. Its tooltip reads
                            // "Back to the list of requests" and it links to /playersGroup. The
                            // same grid cell stays empty but still takes its column when unlocked.
                            if (Locked)
                            {
                                __builder5.OpenComponent<MudBlazor.MudTooltip>(92);
                                __builder5.AddComponentParameter(93, "Text", "Назад к списку заявок");
                                __builder5.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.OpenComponent<MudBlazor.MudFab>(95);
                                    __builder6.AddComponentParameter(96, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>");
                                    __builder6.AddComponentParameter(97, "Href", "/playersGroup");
                                    __builder6.AddComponentParameter(98, "Target", "_Blank");
                                    __builder6.AddComponentParameter(99, "IconSize", global::MudBlazor.Size.Large);
                                    __builder6.AddComponentParameter(100, "Size", global::MudBlazor.Size.Medium);
                                    __builder6.AddComponentParameter(101, "Color", global::MudBlazor.Color.Surface);
                                    __builder6.AddComponentParameter(102, "Class", "align-self-center");
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(103, "\n        ");
                    __builder3.OpenComponent<MudBlazor.MudItem>(104);
                    __builder3.AddComponentParameter(105, "xs", 12);
                    __builder3.AddAttribute(106, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(107);
                        __builder4.AddComponentParameter(108, "Spacing", 1);
                        __builder4.AddComponentParameter(109, "Row", true);
                        // The scrollable-stack class is defined in the style block at the end of
                        // this file. It lets a long row of avatars scroll sideways instead of
                        // wrapping or widening the page.
                        __builder4.AddComponentParameter(110, "Class", "scrollable-stack");
                        __builder4.AddAttribute(111, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            // Renders one avatar group per selected player, in PlayersToCompare
                            // order. With an empty list, the strip and the clear-all button below
                            // render nothing.
                            foreach (var player in PlayersToCompare)
                            {
                                __builder5.OpenComponent<MudBlazor.MudStack>(112);
                                __builder5.AddComponentParameter(113, "Class", "d-flex flex-wrap");
                                __builder5.AddComponentParameter(114, "Spacing", 0);
                                __builder5.AddComponentParameter(115, "Wrap", MudBlazor.Wrap.NoWrap);
                                __builder5.AddAttribute(116, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    // Per-player remove buttons exist only while unlocked,
                                    // matching the disabled search inputs above.
                                    if (!Locked)
                                    {
                                        __builder6.OpenComponent<MudBlazor.MudIconButton>(117);
                                        __builder6.AddComponentParameter(118, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                                        __builder6.AddComponentParameter(119, "Size", global::MudBlazor.Size.Small);
                                        __builder6.AddComponentParameter(120, "Class", "justify-content-center");
                                        __builder6.AddComponentParameter(121, "Variant", global::MudBlazor.Variant.Text);
                                        __builder6.AddComponentParameter(122, "Color", global::MudBlazor.Color.Primary);
                                        __builder6.AddComponentParameter(123, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Action)(() =>
                                        {
                                            // Since C# 5 a foreach variable is a fresh variable on
                                            // each pass, so each lambda captures its own player
                                            // and removes that one, not the last in the list.
                                            RemovePlayerFromFilter(player);
                                        })));
                                        __builder6.CloseComponent();
                                    }
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.PlayerAvatarComponent>(124);
                                    __builder6.AddComponentParameter(125, "OpponentPlayer", player);
                                    __builder6.AddComponentParameter(126, "Size", global::MudBlazor.Size.Medium);
                                    // Builds the avatar's link by replacing every "<0>" in
                                    // PlayerStatisticsUrlTemplate with the player's id. For
                                    // example, a template ending in "/<0>" and PlayerId 42 give a
                                    // link ending in "/42". A template without "<0>" is used
                                    // unchanged.
                                    __builder6.AddComponentParameter(127, "ClickUrlTemplate", PlayerStatisticsUrlTemplate.Replace("<0>", player.PlayerId.ToString()));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                            
                            // A second, larger remove button after the strip, shown only when
                            // there is at least one player and the view is unlocked.
                            if (PlayersToCompare.Any() && !Locked)
                            {
                                __builder5.OpenComponent<MudBlazor.MudIconButton>(128);
                                __builder5.AddComponentParameter(129, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                                __builder5.AddComponentParameter(130, "Size", global::MudBlazor.Size.Large);
                                __builder5.AddComponentParameter(131, "Class", "justify-content-center align-self-center");
                                __builder5.AddComponentParameter(132, "Variant", global::MudBlazor.Variant.Text);
                                __builder5.AddComponentParameter(133, "Color", global::MudBlazor.Color.Primary);
                                __builder5.AddComponentParameter(134, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Action)(() =>
                                {
                                    // Passes null instead of a player. How null is treated is up
                                    // to RemovePlayerFromFilter, unlike the per-player buttons,
                                    // which pass their own entry.
                                    RemovePlayerFromFilter(null);
                                })));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            // Exactly one of the three bodies renders, checked in this order. Loaded data wins
            // even when Locked is false. The order form needs players and no lock. The
            // paid-request list is the fallback when a user is known. With none of these true,
            // only the filter bar and any loading indicator show.
            if (this.DataLoaded)
            {
                __builder.OpenComponent<MudBlazor.MudStack>(135);
                __builder.AddComponentParameter(136, "Spacing", 0);
                __builder.AddComponentParameter(137, "AlignItems", MudBlazor.AlignItems.Center);
                __builder.AddAttribute(138, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudText>(139);
                    __builder2.AddComponentParameter(140, "Typo", global::MudBlazor.Typo.h3);
                    __builder2.AddComponentParameter(141, "Align", global::MudBlazor.Align.Center);

                    __builder2.AddAttribute(142, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        // The heading reads as the rating name followed by the player count and a
                        // word for "players" in brackets. The word comes from PlayersToPlural
                        // applied to the same count.
                        __builder3.AddContent(143, Name);
                        __builder3.AddContent(144, " (");
                        __builder3.AddContent(145, PlayersToCompare.Count);
                        __builder3.AddContent(146, " ");
                        __builder3.AddContent(147, PlayersToCompare.Count.PlayersToPlural());
                        __builder3.AddContent(148, ")");
                    }));
                    __builder2.CloseComponent();

                    
                    // The update date is shown only when LastUpdated is set. The value is cast to
                    // DateTime, converted with ToLocalTime and printed as day.month.year, so it
                    // follows the viewer's time zone rather than the stored one.
                    if(LastUpdated != null)
                    {
                        __builder2.OpenComponent<MudBlazor.MudText>(149);
                        __builder2.AddComponentParameter(150, "Typo", global::MudBlazor.Typo.caption);
                        __builder2.AddAttribute(151, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.AddMarkupContent(152, "Обновлено: ");
                            // ToLocalTime treats a DateTime of Unspecified kind as UTC, so a value
                            // that is already local would be shifted again.
                            __builder3.AddContent(153, ((DateTime)LastUpdated).ToLocalTime().ToString("dd.MM.yyyy"));
                        }));
                        __builder2.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
                // The rating chart is skipped entirely when AllCurrentEloRatings is empty, leaving
                // no empty card in its place.
                if (AllCurrentEloRatings.Any())
                {
                    __builder.OpenComponent<MudBlazor.MudPaper>(154);
                    __builder.AddComponentParameter(155, "Class", "ma-2 pa-2 mafia-card-dark2");
                    __builder.AddAttribute(156, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        __builder2.OpenComponent<CalnoLix.WebUI.Components.Charts.EloRatingInBuckets>(157);
                        __builder2.AddComponentParameter(158, "EloRatings", AllCurrentEloRatings);
                        // Groups the ratings into buckets 50 points wide, so, for example, 1510
                        // and 1549 share a bucket when bucket edges fall on multiples of 50.
                        __builder2.AddComponentParameter(159, "BucketSize", 50);
                        // At Md or wider the chart is drawn wide and flat at 5/1; below Md it is
                        // square at 1/1. At lg and xl this always takes the 5/1 branch.
                        __builder2.AddComponentParameter(160, "AspectRatio", (CurrentBreakpoint >= global::MudBlazor.Breakpoint.Md ? "5/1" : "1/1"));
                        __builder2.CloseComponent();
                    }));
                    __builder.CloseComponent();
                }
                // Three tabs: group statistics, strong pairs and weak pairs. MinimumTabWidth keeps
                // short labels from shrinking their tabs below 70px.
                __builder.OpenComponent<MudBlazor.MudTabs>(161);
                __builder.AddComponentParameter(162, "Outlined", true);
                __builder.AddComponentParameter(163, "Centered", true);
                __builder.AddComponentParameter(164, "MinimumTabWidth", "70px");
                __builder.AddComponentParameter(165, "Border", true);
                __builder.AddComponentParameter(166, "PanelClass", "mt-2");
                __builder.AddComponentParameter(167, "Color", global::MudBlazor.Color.Dark);
                __builder.AddAttribute(168, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(169);
                    __builder2.AddAttribute(170, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudIcon>(171);
                        __builder3.AddComponentParameter(172, "Icon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.93,0.21-2.78,0.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.53-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>");
                        __builder3.AddComponentParameter(173, "Color", global::MudBlazor.Color.Warning);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(174, "\n                ");
                        __builder3.OpenComponent<MudBlazor.MudText>(175);
                        __builder3.AddComponentParameter(176, "Typo", global::MudBlazor.Typo.body2);
                        __builder3.AddComponentParameter(177, "Align", global::MudBlazor.Align.Center);
                        __builder3.AddComponentParameter(178, "Color", global::MudBlazor.Color.Warning);
                        __builder3.AddAttribute(179, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.AddMarkupContent(180, "Групповая статистика");
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.AddAttribute(181, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        // The tab component gets the active index and the Loading flag, plus one
                        // statistics object per role: all roles, citizen, sheriff, mafia and don.
                        // It reports tab switches through OnTabChanged instead of a plain
                        // assignment, so any loading tied to a tab happens in that handler.
                        __builder3.OpenComponent<CalnoLix.WebUI.Components.GroupStatistics.PlayersGroupStatisticsTabsComponent>(182);
                        __builder3.AddComponentParameter(183, "ActivePanelIndex", ActiveTabIndex);
                        // Unlike the filter bindings, ActiveTabIndex is not assigned here. It only
                        // changes if OnTabChanged changes it, and until then the parameter passed
                        // down stays the same.
                        __builder3.AddComponentParameter(184, "ActivePanelIndexChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, OnTabChanged));
                        __builder3.AddComponentParameter(185, "Loading", Loading);
                        __builder3.AddComponentParameter(186, "AllRolesStatistics", AllRolesStatistics);
                        __builder3.AddComponentParameter(187, "CitizenRolesStatistics", CitizenRolesStatistics);
                        __builder3.AddComponentParameter(188, "SheriffRolesStatistics", SheriffRolesStatistics);
                        __builder3.AddComponentParameter(189, "MafiaRolesStatistics", MafiaRolesStatistics);
                        __builder3.AddComponentParameter(190, "DonRolesStatistics", DonRolesStatistics);
                        __builder3.AddComponentParameter(191, "SearchPlayerGamesUrlPrefix", SearchPlayerGamesUrlPrefix);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(192, "\n        ");
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(193);
                    __builder2.AddAttribute(194, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudIcon>(195);
                        // The icon path string is passed through Replace, which rewrites every
                        // "2.330" to "2.33" before the path reaches MudIcon.
                        __builder3.AddComponentParameter(196, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 11c1.66 0 2.99-1.34 2.99-3S17.66 5 16 5c-1.66 0-3 1.34-3 3s1.34 3 3 3zm-8 0c1.66 0 2.99-1.34 2.99-3S9.66 5 8 5C6.34 5 5 6.34 5 8s1.34 3 3 3zm0 2c-2.33 0-7 1.17-7 3.5V19h14v-2.5c0-2.33-4.67-3.5-7-3.5zm8 0c-.29 0-.62.02-.97.05 1.16.84 1.97 1.97 1.97 3.45V19h6v-2.5c0-2.330-4.67-3.5-7-3.5z\"/>".Replace("2.330", "2.33"));
                        __builder3.AddComponentParameter(197, "Color", global::MudBlazor.Color.Secondary);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(198, "\n                ");
                        __builder3.OpenComponent<MudBlazor.MudText>(199);
                        __builder3.AddComponentParameter(200, "Typo", global::MudBlazor.Typo.body2);
                        __builder3.AddComponentParameter(201, "Align", global::MudBlazor.Align.Center);
                        __builder3.AddComponentParameter(202, "Color", global::MudBlazor.Color.Secondary);
                        __builder3.AddAttribute(203, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.AddMarkupContent(204, "Сильные пары");
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.AddAttribute(205, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        // The strong-pairs tab renders the pairs data with its default settings.
                        __builder3.OpenComponent<CalnoLix.WebUI.Components.TournamentPromo.PairsStatisticsPromoComponent>(206);
                        __builder3.AddComponentParameter(207, "MafiaTournamentPromoBestPairs", MafiaTournamentPromoBestPairs);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(208, "\n        ");
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(209);
                    __builder2.AddAttribute(210, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudIcon>(211);
                        __builder3.AddComponentParameter(212, "Icon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M15,8c0-1.42-0.5-2.73-1.33-3.76C14.09,4.1,14.53,4,15,4c2.21,0,4,1.79,4,4s-1.79,4-4,4c-0.06,0-0.12,0-0.18,0l-0.77-0.77 C14.65,10.29,15,9.18,15,8z M22.83,20H23v-3c0-2.18-3.58-3.47-6.34-3.87c1.1,0.75,1.95,1.71,2.23,2.94L22.83,20z M7.24,4.41 C7.77,4.15,8.37,4,9,4c2.21,0,4,1.79,4,4c0,0.63-0.15,1.23-0.41,1.76L7.24,4.41z M9.17,12C9.11,12,9.06,12,9,12c-2.21,0-4-1.79-4-4 c0-0.06,0-0.11,0-0.17L0.69,3.51L2.1,2.1l19.8,19.8l-1.41,1.41L17,19.83V20H1v-3c0-2.66,5.33-4,8-4c0.37,0,0.8,0.03,1.25,0.08 L9.17,12z\"/>");
                        __builder3.AddComponentParameter(213, "Color", global::MudBlazor.Color.Error);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(214, "\n                ");
                        __builder3.OpenComponent<MudBlazor.MudText>(215);
                        __builder3.AddComponentParameter(216, "Typo", global::MudBlazor.Typo.body2);
                        __builder3.AddComponentParameter(217, "Align", global::MudBlazor.Align.Center);
                        __builder3.AddComponentParameter(218, "Color", global::MudBlazor.Color.Error);
                        __builder3.AddAttribute(219, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.AddMarkupContent(220, "Слабые пары");
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.AddAttribute(221, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        // The weak-pairs tab reuses the same MafiaTournamentPromoBestPairs object.
                        // It differs only in ShowWeakPairs = true, so both tabs read one data set,
                        // and changing it updates both.
                        __builder3.OpenComponent<CalnoLix.WebUI.Components.TournamentPromo.PairsStatisticsPromoComponent>(222);
                        __builder3.AddComponentParameter(223, "MafiaTournamentPromoBestPairs", MafiaTournamentPromoBestPairs);
                        __builder3.AddComponentParameter(224, "ShowWeakPairs", true);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            else if (PlayersToCompare.Any() && !Locked)
            {
                __builder.OpenComponent<MudBlazor.MudStack>(225);
                __builder.AddComponentParameter(226, "Spacing", 1);
                __builder.AddComponentParameter(227, "AlignItems", MudBlazor.AlignItems.Center);
                __builder.AddAttribute(228, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudText>(229);
                    __builder2.AddComponentParameter(230, "Typo", global::MudBlazor.Typo.h6);
                    __builder2.AddComponentParameter(231, "Align", global::MudBlazor.Align.Center);
                    __builder2.AddAttribute(232, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        // Tells the user how many players are selected ("You have selected N
                        // players"), with the count in bold. The trailing word is a fixed plural
                        // and does not go through PlayersToPlural.
                        __builder3.AddMarkupContent(233, "\n            Вы выбрали ");
                        __builder3.OpenElement(234, "strong");
                        __builder3.AddContent(235, PlayersToCompare.Count);
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(236, " игроков.\n        ");
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(237, "\n        ");
                    // Required rating name ("Rating name"). Immediate = true writes each keystroke
                    // to Name, so the order button below enables or disables while the user types,
                    // not only on blur.
                    __builder2.OpenComponent<MudBlazor.MudTextField<string>>(238);
                    __builder2.AddComponentParameter(239, "Label", "Название рейтинга");
                    __builder2.AddComponentParameter(240, "Variant", global::MudBlazor.Variant.Outlined);
                    __builder2.AddComponentParameter(241, "Immediate", true);
                    __builder2.AddComponentParameter(242, "Required", true);
                    __builder2.AddComponentParameter(243, "RequiredError", "Название рейтинга обязательно для заполнения");
                    // ValidateName takes the current text and returns a string. MudBlazor treats a
                    // null result as valid and shows any other string as the error.
                    __builder2.AddComponentParameter(244, "Validation", new Func<string, string>(ValidateName));
                    __builder2.AddComponentParameter(245, "Clearable", true);
                    __builder2.AddComponentParameter(246, "Value", Name);
                    // A two-way binding on Name. The same Name also titles the loaded statistics
                    // heading in the first branch.
                    __builder2.AddComponentParameter(247, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Name = __value, Name)));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(248, "\n        ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(249);
                    __builder2.AddComponentParameter(250, "Spacing", 0);
                    __builder2.AddComponentParameter(251, "AlignItems", MudBlazor.AlignItems.Center);
                    __builder2.AddAttribute(252, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudButton>(253);
                        __builder3.AddComponentParameter(254, "Variant", global::MudBlazor.Variant.Filled);
                        __builder3.AddComponentParameter(255, "Color", global::MudBlazor.Color.Warning);
                        __builder3.AddComponentParameter(256, "IconSize", MudBlazor.Size.Large);
                        __builder3.AddComponentParameter(257, "Size", global::MudBlazor.Size.Large);
                        // Starts the order through CreatePaidRequest. The lambda's result is what
                        // the EventCallback runs, so if CreatePaidRequest returns a Task it is
                        // awaited before the re-render that follows.
                        __builder3.AddComponentParameter(258, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => CreatePaidRequest()));
                        // Disabled while Name is null, empty or whitespace only. This gate works
                        // alongside, and separately from, the field's Required and Validation
                        // checks, so a name that fails ValidateName but is not blank still leaves
                        // the button enabled.
                        __builder3.AddComponentParameter(259, "Disabled", string.IsNullOrWhiteSpace(Name));
                        __builder3.AddAttribute(260, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            // The button text reads "Order a private rating".
                            __builder4.AddMarkupContent(261, "\n                Сделать заказ закрытого рейтинга\n            ");
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(262, "\n            ");
                        __builder3.OpenComponent<MudBlazor.MudText>(263);
                        __builder3.AddComponentParameter(264, "Typo", global::MudBlazor.Typo.caption);
                        __builder3.AddAttribute(265, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            // The caption states that the rating auto-updates every week for 6
                            // months from creation. It is fixed text, not read from any value.
                            __builder4.AddMarkupContent(266, "Рейтинг автообновляется каждую неделю в течение 6 месяцев от создания");
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            else if(CurrentUser != null)
            {
                __builder.OpenComponent<MudBlazor.MudPaper>(267);
                __builder.AddAttribute(268, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<CalnoLix.WebUI.Components.PaidRequests.PaidRequestsListComponent>(269);
                    __builder2.AddComponentParameter(270, "UserEmail", CurrentUser.Email);
                    // FilterToUrl is handed down as a string-to-string function. The list
                    // component calls it, so the mapping from a stored filter to a link stays in
                    // this page's base class.
                    __builder2.AddComponentParameter(271, "FilterToUrl", new Func<string, string>(FilterToUrl));
                    __builder2.AddComponentParameter(272, "RequestType", global::CalnoLix.Models.DTOs.PaidRequests.PaidRequestTypes.PlayerGroup);
                    __builder2.AddComponentParameter(273, "Loading", Loading);
                    // Loading is bound both ways. The list can raise it while it fetches, and the
                    // loading indicator at the end of this page then shows under the list.
                    __builder2.AddComponentParameter(274, "LoadingChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Loading = __value, Loading)));
                    // Stores the rendered list instance in PaidRequestsListComponent. The field is
                    // assigned only when this branch renders, so code using it must allow for it
                    // being unset when another body was shown.
                    __builder2.AddComponentReferenceCapture(275, __value => PaidRequestsListComponent = (global::CalnoLix.WebUI.Components.PaidRequests.PaidRequestsListComponent)__value);
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            // The loading indicator is outside the three-way branch. It renders after whichever
            // body is present, or after the filter bar alone, whenever Loading is true.
            if (Loading)
            {
                __builder.OpenComponent<MudBlazor.MudStack>(276);
                __builder.AddComponentParameter(277, "Justify", MudBlazor.Justify.Center);
                __builder.AddComponentParameter(278, "AlignItems", MudBlazor.AlignItems.Center);
                __builder.AddComponentParameter(279, "Spacing", 0);
                __builder.AddAttribute(280, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudProgressCircular>(281);
                    __builder2.AddComponentParameter(282, "Color", global::MudBlazor.Color.Primary);
                    __builder2.AddComponentParameter(283, "Size", global::MudBlazor.Size.Large);
                    // Indeterminate follows Loading, and inside this block Loading is always true,
                    // so the circle always spins rather than showing a fixed progress value.
                    __builder2.AddComponentParameter(284, "Indeterminate", Loading);
                    __builder2.CloseComponent();
                    // Inside the outer Loading block this test always passes, so both messages
                    // show together with the spinner.
                    if (Loading)
                    {
                        __builder2.OpenComponent<MudBlazor.MudText>(285);
                        __builder2.AddComponentParameter(286, "Typo", global::MudBlazor.Typo.subtitle1);
                        __builder2.AddComponentParameter(287, "Color", global::MudBlazor.Color.Primary);
                        __builder2.AddAttribute(288, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.AddMarkupContent(289, "В базе ");
                            // The count is written as a separate content frame between two fixed
                            // text fragments. The message reads "The database has 80000+ games,
                            // collecting statistics may take a while."
                            __builder3.AddContent(290, 80000);
                            __builder3.AddMarkupContent(291, "+ игр, сбор статистики может занять какое-то время.");
                        }));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(292, "\n            ");
                        __builder2.OpenComponent<MudBlazor.MudText>(293);
                        __builder2.AddComponentParameter(294, "Typo", global::MudBlazor.Typo.subtitle1);
                        __builder2.AddComponentParameter(295, "Color", global::MudBlazor.Color.Primary);
                        __builder2.AddAttribute(296, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            // Second line of the waiting message: "Please wait...".
                            __builder3.AddMarkupContent(297, "Подождите плз...");
                        }));
                        __builder2.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
            }
            // Page-wide CSS sent as raw markup on every render. It hides any element with the
            // column-options class and defines stack-container and scrollable-stack. The player
            // strip uses scrollable-stack for horizontal scrolling; without this block that strip
            // would lose its horizontal scrolling.
            __builder.AddMarkupContent(298, "<style>\n    .column-options {\n        display: none !important;\n    }\n    .stack-container {\n        width: 100%; /* Ensure the container takes full width */\n    }\n    .scrollable-stack {\n        width: 100%; /* Full width */\n        overflow-x: auto; /* Enable horizontal scrolling */\n        display: flex; /* Maintain the flex layout */\n    }\n</style>");
        }
    }
}
