/*
 * Renders a player's statistics page as a mobile filter bar followed by either a five-tab
 * MudBlazor view of loaded statistics or a loading placeholder. The render method reads state
 * inherited from BasePlayerStatisticsOldComponent: Filter and Loading go to the filter component,
 * whose OnRefresh callback runs RefreshStatistics, and whether Statistics is null picks which
 * branch is drawn. Once Statistics is set, its nested DTOs fan out to child components: the avatar
 * header, the individual summary, a per-tournament grid, referee and player-pair top-three lists,
 * and best-game cards per role. The static TypeInference helpers each add one PropertyColumn to
 * that grid, using sequence numbers passed in by the caller so the render tree stays stable
 * between renders.
 */
#pragma warning disable 1591

namespace CalnoLix.WebUI.Components.Players
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.WebUtilities;
    using Microsoft.JSInterop;
    using MudBlazor;
    using MudBlazor.Extensions;
#nullable enable
    using System.Net.Http;
    using global::NetcodeHub.Packages.Extensions.Clipboard;
    using Blazored.LocalStorage;
    using FluentValidation;
    using CalnoLix.DAL.DboModels.DboCustomResults;
    using CalnoLix.Models.DTOs;
    using CalnoLix.Models.DTOs.PlayerStatistics;
    using CalnoLix.Utils;
    using CalnoLix.WebUI.Components.Common;
    using Urls = CalnoLix.WebUI.Constants.UrlConstants.Urls;
    /// <summary>
    /// Declares no fields or properties of its own. Filter, Loading, Statistics,
    /// SearchPlayerGamesUrlPrefix, TournamentUrlTemplate, Top3GamesUrlTemplate, RefreshStatistics
    /// and GetPlaceCellStyle are all reached through the base class, so this class only decides how
    /// that shared state is laid out. Changing what is loaded or when belongs in the base class,
    /// and changing what is shown belongs here.
    /// </summary>
    public class PlayerStatisticsComponentSAndXs : BasePlayerStatisticsOldComponent
    {
        /// <summary>
        /// The Blazor renderer calls this on each render. It rebuilds the whole tree from current
        /// state, and the renderer diffs that tree against the previous one, so the method must
        /// have no side effects. The integer first argument of every Open/Add call is a sequence
        /// number. The diff matches frames by these numbers, so each is a fixed literal that is
        /// unique in the method and rises in source order. Reusing or shuffling them makes
        /// unchanged content look new, so child components are rebuilt and lose their internal
        /// state, such as the selected tab.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The filter is drawn before, and outside, the Statistics check. It is therefore
            // present in both the loaded and the waiting branch, so the user can change the filter
            // at any time, including while a load is in progress or when nothing has loaded yet.
            __builder.OpenComponent<CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentMobile>(0);
            // TypeCheck hands back its argument unchanged; it only makes the value's type be
            // checked against the parameter type at compile time. Without it, a mismatched
            // parameter would only fail when the child component assigns its parameters while
            // rendering.
            __builder.AddComponentParameter(1, "Filter", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Filter));
            // This Loading flag also decides, in the waiting branch below, whether the spinner
            // animates and whether the wait messages appear. Both parts of the page therefore read
            // one value during a single render.
            __builder.AddComponentParameter(2, "Loading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Loading));
            // EventCallback.Factory.Create ties RefreshStatistics to this component as the
            // receiver. The filter can raise OnRefresh without holding a reference to this
            // component, and the receiver is the component the framework dispatches the event
            // through when the filter invokes it.
            __builder.AddComponentParameter(3, "OnRefresh", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RefreshStatistics)));
            // Every OpenComponent must be matched by exactly one CloseComponent at the same
            // nesting depth. An unmatched pair leaves the frame tree malformed, and every later
            // sibling would be attached under the wrong parent.
            __builder.CloseComponent();

            // Only Statistics itself is null-checked. Below, Statistics.Player,
            // Statistics.IndividualStatistics and IndividualStatistics.AllRoleStatistics are
            // dereferenced directly, so each must be non-null whenever Statistics is set, or
            // rendering throws NullReferenceException. The Top3 arrays are passed straight to
            // child components without any check here.
            if (Statistics != null)
            {
                // MudTabs holds the five panels defined in its ChildContent: general, referees,
                // all roles, red and black. MudTabs itself tracks which panel is active, so
                // switching tabs does not run this method's branching again.
                __builder.OpenComponent<MudBlazor.MudTabs>(4);
                __builder.AddComponentParameter(5, "Position", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Position>(Position.Top));
                __builder.AddComponentParameter(6, "Centered", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                // Each tab header is at least 15% of the viewport width, so the five headers need
                // at least 75vw together. Together with AlwaysShowScrollButtons false, this is
                // intended to keep the row readable on narrow screens without permanent scroll
                // arrows.
                __builder.AddComponentParameter(7, "MinimumTabWidth", "15vw");
                // Color sets the tab bar colour and SliderColor the underline under the active
                // tab, so the active tab is marked in a different theme colour from the bar.
                __builder.AddComponentParameter(8, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Primary));
                __builder.AddComponentParameter(9, "SliderColor", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Secondary));
                __builder.AddComponentParameter(10, "Rounded", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder.AddComponentParameter(11, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
                // The mt-3 class adds top margin so the tab block does not touch the filter bar
                // drawn above it.
                __builder.AddComponentParameter(12, "Class", "mt-3");
                __builder.AddComponentParameter(13, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder.AddComponentParameter(14, "AlwaysShowScrollButtons", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                // ChildContent is a RenderFragment lambda. It runs when MudTabs renders its
                // children, not when this method returns, and it reads Statistics through this
                // component at that moment. Each nesting level gets its own builder parameter
                // (__builder2, __builder3, and so on). A fragment must only write to its own
                // builder.
                __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    // The first panel shows the general view: avatar header, the individual
                    // summary component and the per-tournament grid, stacked inside one paper.
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(16);
                    // The Text parameter is the tab header label. It is a fixed Russian string,
                    // the same as every other visible label in this component.
                    __builder2.AddComponentParameter(17, "Text", "Общая");
                    __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudPaper>(19);
                        __builder3.AddComponentParameter(20, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                        __builder3.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // MudStack with default settings lays its children out vertically.
                            // Here it places the header block (avatar plus summary) above the
                            // tournament grid.
                            __builder4.OpenComponent<MudBlazor.MudStack>(22);
                            __builder4.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudPaper>(24);
                                __builder5.AddComponentParameter(25, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                // Width 100% lets the paper fill the stack width, so the nested
                                // flex row below has the full width to wrap within.
                                __builder5.AddComponentParameter(26, "Width", "100%");
                                __builder5.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudStack>(28);
                                    // d-flex flex-wrap lets the avatar and the summary share a
                                    // line on wide screens and wrap onto separate lines on narrow
                                    // ones. Spacing 0 removes the stack's default gap so the
                                    // wrapping is controlled by the classes alone.
                                    __builder6.AddComponentParameter(29, "Class", "d-flex flex-wrap align-items-center");
                                    __builder6.AddComponentParameter(30, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                    __builder6.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.PlayerAvatarComponent>(32);
                                        // The player DTO is passed under the parameter name
                                        // OpponentPlayer. ShowPlayerName is false because the name
                                        // is already placed in Label, so it is not printed twice.
                                        __builder7.AddComponentParameter(33, "OpponentPlayer", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.MafiaPlayerInfoDto>(Statistics.Player));
                                        __builder7.AddComponentParameter(34, "ShowPlayerName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                        // The label is built from the player name and the all-role
                                        // games count. For a player named Ivan with
                                        // AllRoleStatistics.GamesCount 120 it reads "Ivan (Всего
                                        // игр в базе: 120)". The same GamesCount appears again in
                                        // the header of the all-roles tab.
                                        __builder7.AddComponentParameter(35, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>($"{Statistics.Player.Name} (Всего игр в базе: {Statistics.IndividualStatistics.AllRoleStatistics.GamesCount})"));
                                        __builder7.AddComponentParameter(36, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(Size.Medium));
                                        // LabelTypo h6 sizes the label as a small heading, to
                                        // match the h6 headings used in the referee and colour
                                        // tabs.
                                        __builder7.AddComponentParameter(37, "LabelTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.h6));
                                        __builder7.CloseComponent();
                                        // Whitespace-only markup frames between sibling components
                                        // keep the spacing that inline content would have between
                                        // them. Each takes its own sequence number, and removing
                                        // them changes spacing only, not behaviour.
                                        __builder7.AddMarkupContent(38, "\n                                ");
                                        __builder7.OpenComponent<CalnoLix.WebUI.Components.Common.IndividualStatisticsComponentS>(39);
                                        // SearchPlayerGamesUrlPrefix is forwarded unchanged. This
                                        // component does not build any URL from it; building links
                                        // from the prefix is left to the summary component.
                                        __builder7.AddComponentParameter(40, "SearchPlayerGamesUrlPrefix", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(SearchPlayerGamesUrlPrefix));
                                        // The whole IndividualStatistics object is handed over.
                                        // This component reads from that same object the
                                        // tournament list, the all-role games count and the four
                                        // best-game records, so the summary and this page always
                                        // describe the same loaded data.
                                        __builder7.AddComponentParameter(41, "PlayerStatistics", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.IndividualPlayerStatisticsDto>(Statistics.IndividualStatistics));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                // The second paper in the vertical stack holds the tournament grid
                                // below the header block. Its Elevation 0 keeps it flat inside the
                                // outer paper, matching the header paper above it.
                                __builder5.AddMarkupContent(42, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudPaper>(43);
                                __builder5.AddComponentParameter(44, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddComponentParameter(45, "Width", "100%");
                                __builder5.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    // The grid row type is PlayerTournamentStatisticsDto from the
                                    // DAL namespace, so each row is one tournament entry for this
                                    // player.
                                    __builder6.OpenComponent<MudBlazor.MudDataGrid<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>(47);
                                    // Items receives TournamentsStatistics as an IEnumerable, and
                                    // the grid enumerates it on each of its own renders. An empty
                                    // sequence renders a grid with headers and no rows.
                                    __builder6.AddComponentParameter(48, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>(Statistics.IndividualStatistics.TournamentsStatistics));
                                    __builder6.AddComponentParameter(49, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                    // Filtering, grouping and grid-level sort mode are all turned
                                    // off. The grid therefore has no filter row and no group
                                    // header, which keeps it compact on the small screens this
                                    // layout targets.
                                    __builder6.AddComponentParameter(50, "Filterable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    __builder6.AddComponentParameter(51, "SortMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.SortMode>(SortMode.None));
                                    __builder6.AddComponentParameter(52, "Groupable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    // FixedHeader keeps the column headers visible while the body
                                    // scrolls. The flex-column and mud-height-full classes let the
                                    // grid stretch to the height available in its paper.
                                    __builder6.AddComponentParameter(53, "FixedHeader", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                    __builder6.AddComponentParameter(54, "Class", "d-flex flex-column mud-height-full pa-1 align-self-start");
                                    __builder6.AddAttribute(55, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        // Column 0 calls CreatePropertyColumn_0, where arguments
                                        // come in pairs of sequence number and value, in the
                                        // helper's parameter order. Property selects
                                        // TournamentUrl, but CellTemplate replaces the default
                                        // cell, so the URL is never shown. It only feeds the logo
                                        // lookup, and the column's sort key comes from Property.
                                        // Filterable false, Sortable true, HeaderClass and
                                        // CellClass both p-1. In the template, context is the
                                        // CellContext and context.Item is the row.
                                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs.TypeInference.CreatePropertyColumn_0<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, string>(__builder7, 56, 57, x => x.TournamentUrl, 58, "Турнир", 59, "font-weight: bold;", 60, false, 61, true, 62, "p-1", 63, "p-1", 64, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.CellContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudStack>(65);
                                            // A row-direction stack puts the logo and the
                                            // tournament link side by side inside one cell.
                                            __builder8.AddComponentParameter(66, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                            __builder8.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudImage>(68);
                                                // The image source is chosen only from the row's
                                                // TournamentUrl by MafiaHelpers.GetOrganizationLogo,
                                                // so two tournaments with URLs that map to the same
                                                // organisation show the same logo.
                                                __builder9.AddComponentParameter(69, "Src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(MafiaHelpers.GetOrganizationLogo(context.Item.TournamentUrl)));
                                                __builder9.AddComponentParameter(70, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(25));
                                                __builder9.AddComponentParameter(71, "Class", "rounded-lg");
                                                // Width and Height are both fixed at 25, so each
                                                // logo is drawn as a 25 by 25 rounded square and
                                                // rows keep an even height whatever the source image
                                                // size.
                                                __builder9.AddComponentParameter(72, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(25));
                                                __builder9.AddComponentParameter(73, "Height", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(25));
                                                __builder9.CloseComponent();
                                                __builder9.AddMarkupContent(74, "\n                                                ");
                                                __builder9.OpenComponent<MudBlazor.MudLink>(75);
                                                // The link address is built by replacing every "<0>"
                                                // in TournamentUrlTemplate with TournamentId as
                                                // text. For example, a template "t/<0>" with
                                                // TournamentId 57 gives "t/57". If the template has
                                                // no "<0>", Replace returns it unchanged and every
                                                // row links to the same address. Target _blank opens
                                                // the link in a new browser tab.
                                                __builder9.AddComponentParameter(76, "Href", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TournamentUrlTemplate.Replace("<0>", context.Item.TournamentId.ToString())));
                                                __builder9.AddComponentParameter(77, "Underline", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Underline>(Underline.Always));
                                                __builder9.AddComponentParameter(78, "Target", "_blank");
                                                __builder9.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.OpenComponent<MudBlazor.MudText>(80);
                                                    // Typo.button draws the link text in the button
                                                    // style, which stands out from the plain numbers in
                                                    // the other columns.
                                                    __builder10.AddComponentParameter(81, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.button));
                                                    __builder10.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                        // Ignore is a nullable bool. GetValueOrDefault turns
                                                        // null into false, so only an explicit true adds the
                                                        // suffix. For example, TournamentName "Cup" with
                                                        // Ignore true shows "Cup (Ignored)", while Ignore
                                                        // null or false shows "Cup".
                                                        __builder11.AddContent(83, context.Item.TournamentName + (context.Item.Ignore.GetValueOrDefault() ? " (Ignored)" : string.Empty));
                                                    }));
                                                    __builder10.CloseComponent();
                                                }));
                                                __builder9.CloseComponent();
                                            }));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.AddMarkupContent(84, "\n                                    ");
                                        // Column 1 calls CreatePropertyColumn_1 for
                                        // TournamentDate. Format "yyyy-MM" shows only year and
                                        // month, so a date in May shows its year followed by
                                        // "-05", and two tournaments in the same month look alike.
                                        // Filterable is passed as null, which leaves the choice to
                                        // the grid, where filtering is off. Sortable is true.
                                        // Padding is p-2 for header and cells, and a
                                        // HeaderTemplate replaces the plain title.
                                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs.TypeInference.CreatePropertyColumn_1<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, global::System.DateTime>(__builder7, 85, 86, x => x.TournamentDate, 87, "Дата", 88, null, 89, true, 90, "yyyy-MM", 91, "p-2", 92, "p-2", 93, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            // In this header the tooltip repeats the visible word.
                                            // In the place and bonus columns, the tooltip instead
                                            // expands a short header into a longer description.
                                            __builder8.OpenComponent<MudBlazor.MudTooltip>(94);
                                            __builder8.AddComponentParameter(95, "Text", "Дата");
                                            __builder8.AddAttribute(96, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudText>(97);
                                                __builder9.AddComponentParameter(98, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.button));
                                                // The bold style is set inline on the header text,
                                                // because Title and HeaderStyle are not used for the
                                                // text once a HeaderTemplate replaces the header.
                                                __builder9.AddComponentParameter(99, "Style", "font-weight: bold;");
                                                __builder9.AddAttribute(100, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddMarkupContent(101, "Дата");
                                                }));
                                                __builder9.CloseComponent();
                                            }));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.AddMarkupContent(102, "\n                                    ");
                                        // Column 2 calls CreatePropertyColumn_2 for Place. It
                                        // passes no Title and no Format, only the padding classes
                                        // plus both a HeaderTemplate and a CellTemplate, so
                                        // everything shown in this column comes from the two
                                        // templates.
                                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs.TypeInference.CreatePropertyColumn_2<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, global::System.Int32>(__builder7, 103, 104, x => x.Place, 105, "p-2", 106, "p-2", 107, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudTooltip>(108);
                                            // The tooltip gives the full meaning, "place at the
                                            // tournament", for the short header word "Место".
                                            __builder8.AddComponentParameter(109, "Text", "Место на турнире");
                                            __builder8.AddAttribute(110, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudText>(111);
                                                // This header uses Typo.body2 without bold styling,
                                                // so it looks different from the bold button-style
                                                // headers of the other columns.
                                                __builder9.AddComponentParameter(112, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.body2));
                                                __builder9.AddAttribute(113, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddMarkupContent(114, "Место");
                                                }));
                                                __builder9.CloseComponent();
                                            }));
                                            __builder8.CloseComponent();
                                        }), 115, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.CellContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudText>(116);
                                            __builder8.AddComponentParameter(117, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.button));
                                            // The cell style is computed per row by
                                            // GetPlaceCellStyle from Place, PlayersCount and the
                                            // nullable Ignore flag, so colouring can depend on the
                                            // finishing position relative to field size and on
                                            // whether the entry is ignored. The result is passed
                                            // as a CSS style string.
                                            __builder8.AddComponentParameter(118, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetPlaceCellStyle(context.Item.Place, context.Item.PlayersCount, context.Item.Ignore)));
                                            // Align.Center centres the place text in the cell, so
                                            // "3/20" and "12/120" line up on their middle.
                                            __builder8.AddComponentParameter(119, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                            __builder8.AddAttribute(120, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                // The cell prints Place, a slash and PlayersCount as
                                                // three content frames. For example, Place 3 with
                                                // PlayersCount 20 shows "3/20". Both integers are
                                                // converted to text by AddContent.
                                                __builder9.AddContent(121, context.Item.Place);
                                                __builder9.AddContent(122, "/");
                                                __builder9.AddContent(123, context.Item.PlayersCount);
                                            }));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.AddMarkupContent(124, "\n                                    ");
                                        // Column 3 calls CreatePropertyColumn_3 for AverageBonus,
                                        // with Title "Доп". Format "F2" rounds to two decimals and
                                        // pads with zeros, so 1.2345 shows as 1.23 and 0.5 as
                                        // 0.50. The decimal separator follows the current culture.
                                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs.TypeInference.CreatePropertyColumn_3<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, global::System.Double>(__builder7, 125, 126, x => x.AverageBonus, 127, "Доп", 128, "F2", 129, "p-2", 130, "p-2", 131, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudTooltip>(132);
                                            // The tooltip expands the short header to "average
                                            // bonus", which matters on narrow screens where only
                                            // the short word fits.
                                            __builder8.AddComponentParameter(133, "Text", "Средний доп");
                                            __builder8.AddAttribute(134, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudText>(135);
                                                __builder9.AddComponentParameter(136, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.button));
                                                __builder9.AddComponentParameter(137, "Style", "font-weight: bold;");
                                                __builder9.AddAttribute(138, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddMarkupContent(139, "Доп");
                                                }));
                                                __builder9.CloseComponent();
                                            }));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.AddMarkupContent(140, "\n                                    ");
                                        // Column 4 calls CreatePropertyColumn_4 for
                                        // AverageBonusWon, with the same F2 format and p-2 padding
                                        // as the average bonus column. Its tooltip says the
                                        // average comes from the winning side.
                                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs.TypeInference.CreatePropertyColumn_4<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, global::System.Double>(__builder7, 141, 142, x => x.AverageBonusWon, 143, "Победа", 144, "F2", 145, "p-2", 146, "p-2", 147, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudTooltip>(148);
                                            __builder8.AddComponentParameter(149, "Text", "Средний доп из победившей");
                                            __builder8.AddAttribute(150, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudText>(151);
                                                __builder9.AddComponentParameter(152, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.button));
                                                __builder9.AddComponentParameter(153, "Style", "font-weight: bold;");
                                                __builder9.AddAttribute(154, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddMarkupContent(155, "Победа");
                                                }));
                                                __builder9.CloseComponent();
                                            }));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.AddMarkupContent(156, "\n                                    ");
                                        // Column 5 calls CreatePropertyColumn_5 for
                                        // AverageBonusLost and mirrors the previous two columns
                                        // exactly. Only the property, the title and the tooltip,
                                        // which refers to the losing side, differ.
                                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs.TypeInference.CreatePropertyColumn_5<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, global::System.Double>(__builder7, 157, 158, x => x.AverageBonusLost, 159, "Поражение", 160, "F2", 161, "p-2", 162, "p-2", 163, (Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudTooltip>(164);
                                            __builder8.AddComponentParameter(165, "Text", "Средний доп из проигравшей");
                                            __builder8.AddAttribute(166, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudText>(167);
                                                __builder9.AddComponentParameter(168, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.button));
                                                __builder9.AddComponentParameter(169, "Style", "font-weight: bold;");
                                                __builder9.AddAttribute(170, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddMarkupContent(171, "Поражение");
                                                }));
                                                __builder9.CloseComponent();
                                            }));
                                            __builder8.CloseComponent();
                                        }));
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    // The whitespace frame between tab panels has its own sequence number like any
                    // other frame. Removing it affects only spacing in the tab markup.
                    __builder2.AddMarkupContent(172, "\n            ");
                    // The second panel shows referee statistics: three TopNRefereesComponent lists
                    // built from three arrays on Statistics.
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(173);
                    __builder2.AddComponentParameter(174, "Text", "Судьи");
                    __builder2.AddAttribute(175, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudPaper>(176);
                        __builder3.AddComponentParameter(177, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                        __builder3.AddAttribute(178, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<MudBlazor.MudStack>(179);
                            // flex-wrap together with Spacing 0 lets the heading and the two rows
                            // of lists wrap to the screen width without the stack adding extra
                            // gaps.
                            __builder4.AddComponentParameter(180, "Class", "d-flex flex-wrap");
                            __builder4.AddComponentParameter(181, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                            __builder4.AddAttribute(182, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudText>(183);
                                __builder5.AddComponentParameter(184, "Class", "align-self-center");
                                __builder5.AddComponentParameter(185, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.h6));
                                __builder5.AddComponentParameter(186, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Primary));
                                __builder5.AddAttribute(187, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    // The heading text is fixed and does not depend on the data,
                                    // so it is shown even when all three referee arrays are empty.
                                    __builder6.AddMarkupContent(188, "Статистика по судьям");
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(189, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudStack>(190);
                                __builder5.AddComponentParameter(191, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                // justify-space-around spreads the items of a row evenly. With one
                                // list in this row it centres that list, and with two lists in the
                                // next row it places them side by side with equal space around
                                // each.
                                __builder5.AddComponentParameter(192, "Class", "justify-space-around");
                                __builder5.AddComponentParameter(193, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddAttribute(194, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNRefereesComponent>(195);
                                    // Top3Referees is passed as a PlayerRefereePairCustomResultDto
                                    // array. The title says "top 3 referees by bonus", and the
                                    // overall list sits alone in its own row.
                                    __builder6.AddComponentParameter(196, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayerRefereePairCustomResultDto[]>(Statistics.Top3Referees));
                                    __builder6.AddComponentParameter(197, "Title", "ТОП 3 судей по допам:");
                                    __builder6.AddComponentParameter(198, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(199, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudStack>(200);
                                __builder5.AddComponentParameter(201, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddComponentParameter(202, "Class", "justify-space-around");
                                __builder5.AddComponentParameter(203, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddAttribute(204, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNRefereesComponent>(205);
                                    // The won-games and lost-games referee lists share one row, so
                                    // the two can be compared side by side. Each receives its own
                                    // array: Top3RefereesGameWon here and Top3RefereesGameLost
                                    // next.
                                    __builder6.AddComponentParameter(206, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayerRefereePairCustomResultDto[]>(Statistics.Top3RefereesGameWon));
                                    __builder6.AddComponentParameter(207, "Title", "ТОП 3 судей по допам при победе:");
                                    __builder6.AddComponentParameter(208, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(209, "\n                            ");
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNRefereesComponent>(210);
                                    // Top3RefereesGameLost completes the win/loss pair. The three
                                    // referee lists differ only in the array and the title, and
                                    // all three use TitleTypo subtitle2.
                                    __builder6.AddComponentParameter(211, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayerRefereePairCustomResultDto[]>(Statistics.Top3RefereesGameLost));
                                    __builder6.AddComponentParameter(212, "Title", "ТОП 3 судей по допам при поражении:");
                                    __builder6.AddComponentParameter(213, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(214, "\n            ");
                    // The third panel shows pair statistics over all roles: games together, wins
                    // and losses at one table, and wins and losses in the same or in different
                    // colours. Every list here links through Top3GamesUrlTemplate with no role
                    // suffix.
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(215);
                    __builder2.AddComponentParameter(216, "Text", "Все роли");
                    __builder2.AddAttribute(217, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudPaper>(218);
                        __builder3.AddComponentParameter(219, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                        __builder3.AddAttribute(220, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<MudBlazor.MudStack>(221);
                            // Spacing 1 puts a small gap between the heading and each row of lists
                            // in this tab, unlike the zero spacing used in the referee tab.
                            __builder4.AddComponentParameter(222, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                            __builder4.AddAttribute(223, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudText>(224);
                                __builder5.AddComponentParameter(225, "Class", "align-self-center");
                                __builder5.AddComponentParameter(226, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                __builder5.AddComponentParameter(227, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Primary));
                                __builder5.AddAttribute(228, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.AddMarkupContent(229, "Общая парная статистика (Всего игр в базе: ");
                                    // GamesCount is inserted between two literal pieces, so a
                                    // count of 120 shows "Общая парная статистика (Всего игр в
                                    // базе: 120)". It is the same count as in the avatar label of
                                    // the first tab.
                                    __builder6.AddContent(230, Statistics.IndividualStatistics.AllRoleStatistics.GamesCount);
                                    __builder6.AddContent(231, ")");
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(232, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudStack>(233);
                                __builder5.AddComponentParameter(234, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddComponentParameter(235, "Class", "justify-space-around");
                                __builder5.AddComponentParameter(236, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddAttribute(237, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(238);
                                    // WithTooltip is false on every TopNPlayersComponent in this
                                    // component, so all pair lists are drawn without tooltips.
                                    __builder6.AddComponentParameter(239, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    // Top3Games is a PlayersPairCustomResultDto array. The title
                                    // says these are the top three partners by number of games
                                    // played together.
                                    __builder6.AddComponentParameter(240, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3Games));
                                    __builder6.AddComponentParameter(241, "Title", "ТОП 3 по количеству игр вместе:");
                                    __builder6.AddComponentParameter(242, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    // Top3GamesUrlTemplate is passed unchanged in this tab, so
                                    // clicking an entry applies no role filter. The colour tabs
                                    // instead append role parameters to the same template.
                                    __builder6.AddComponentParameter(243, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    // ShowPercentage is set to false only on this games-count
                                    // list. Every other TopNPlayersComponent here leaves the
                                    // parameter at the component's own default, because this list
                                    // ranks raw counts.
                                    __builder6.AddComponentParameter(244, "ShowPercentage", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(245, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudStack>(246);
                                __builder5.AddComponentParameter(247, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddComponentParameter(248, "Class", "justify-space-around");
                                __builder5.AddComponentParameter(249, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddAttribute(250, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(251);
                                    __builder6.AddComponentParameter(252, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    // The win and loss lists at one table share a row so they sit
                                    // side by side: Top3Win here and Top3Loose next, with the same
                                    // click template.
                                    __builder6.AddComponentParameter(253, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3Win));
                                    __builder6.AddComponentParameter(254, "Title", "ТОП 3 победы за одним столом:");
                                    __builder6.AddComponentParameter(255, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.AddComponentParameter(256, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(257, "\n                            ");
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(258);
                                    __builder6.AddComponentParameter(259, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    __builder6.AddComponentParameter(260, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3Loose));
                                    __builder6.AddComponentParameter(261, "Title", "ТОП 3 поражения за одним столом:");
                                    __builder6.AddComponentParameter(262, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.AddComponentParameter(263, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(264, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudStack>(265);
                                __builder5.AddComponentParameter(266, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddComponentParameter(267, "Class", "justify-space-around");
                                __builder5.AddComponentParameter(268, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddAttribute(269, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(270);
                                    __builder6.AddComponentParameter(271, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    // The wins and losses in the same colour come from
                                    // Top3WinSameTeam and Top3LooseSameTeam and share one row.
                                    __builder6.AddComponentParameter(272, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3WinSameTeam));
                                    __builder6.AddComponentParameter(273, "Title", "ТОП 3 победы в одноцвете:");
                                    __builder6.AddComponentParameter(274, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.AddComponentParameter(275, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(276, "\n                            ");
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(277);
                                    __builder6.AddComponentParameter(278, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    __builder6.AddComponentParameter(279, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3LooseSameTeam));
                                    __builder6.AddComponentParameter(280, "Title", "ТОП 3 поражения в одноцвете:");
                                    __builder6.AddComponentParameter(281, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.AddComponentParameter(282, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(283, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudStack>(284);
                                __builder5.AddComponentParameter(285, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder5.AddComponentParameter(286, "Class", "justify-space-around");
                                __builder5.AddComponentParameter(287, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                __builder5.AddAttribute(288, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(289);
                                    __builder6.AddComponentParameter(290, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    // The wins and losses in different colours come from
                                    // Top3WinDifTeam and Top3LooseDifTeam and form the last row of
                                    // this tab.
                                    __builder6.AddComponentParameter(291, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3WinDifTeam));
                                    __builder6.AddComponentParameter(292, "Title", "ТОП 3 победы в разноцвете:");
                                    __builder6.AddComponentParameter(293, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.AddComponentParameter(294, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(295, "\n                            ");
                                    __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(296);
                                    __builder6.AddComponentParameter(297, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                    __builder6.AddComponentParameter(298, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3LooseDifTeam));
                                    __builder6.AddComponentParameter(299, "Title", "ТОП 3 поражения в разноцвете:");
                                    __builder6.AddComponentParameter(300, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                    __builder6.AddComponentParameter(301, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(302, "\n            ");
                    // The fourth panel covers the player playing red: pair lists for red with red
                    // and red with black, then the best citizen and sheriff games.
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(303);
                    __builder2.AddComponentParameter(304, "Text", "Красным");
                    __builder2.AddAttribute(305, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudPaper>(306);
                        __builder3.AddComponentParameter(307, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                        // The mafia-paper-for-grid class styles the paper that holds the MudGrid.
                        // Each MudItem sets only xs 12, so every item spans the full twelve
                        // columns at all breakpoints and the sections stack vertically.
                        __builder3.AddComponentParameter(308, "Class", "mafia-paper-for-grid");
                        __builder3.AddAttribute(309, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<MudBlazor.MudGrid>(310);
                            __builder4.AddAttribute(311, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudItem>(312);
                                __builder5.AddComponentParameter(313, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                                __builder5.AddComponentParameter(314, "Class", "d-flex flex-wrap");
                                __builder5.AddAttribute(315, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudStack>(316);
                                    __builder6.AddComponentParameter(317, "Class", "d-flex flex-wrap");
                                    __builder6.AddComponentParameter(318, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                    __builder6.AddAttribute(319, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<MudBlazor.MudText>(320);
                                        __builder7.AddComponentParameter(321, "Class", "align-self-center");
                                        __builder7.AddComponentParameter(322, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.h6));
                                        __builder7.AddComponentParameter(323, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Primary));
                                        __builder7.AddAttribute(324, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddMarkupContent(325, "Парная статистика красным");
                                        }));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(326, "\n                                ");
                                        __builder7.OpenComponent<MudBlazor.MudStack>(327);
                                        __builder7.AddComponentParameter(328, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                        __builder7.AddComponentParameter(329, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                        // Justify.SpaceAround on the row stack spreads the two
                                        // lists evenly, the same effect the justify-space-around
                                        // class has in the all-roles tab.
                                        __builder7.AddComponentParameter(330, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(Justify.SpaceAround));
                                        __builder7.AddAttribute(331, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(332);
                                            __builder8.AddComponentParameter(333, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(334, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3RedRedWin));
                                            __builder8.AddComponentParameter(335, "Title", "ТОП 3 по % побед вместе красными:");
                                            // The suffix starts with "&", so Top3GamesUrlTemplate
                                            // must already contain a query string for the result
                                            // to be a valid query. The win and loss lists of one
                                            // row append the same suffix, so both link to the same
                                            // filtered game search.
                                            __builder8.AddComponentParameter(336, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01"));
                                            __builder8.AddComponentParameter(337, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(338, "\n                                    ");
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(339);
                                            __builder8.AddComponentParameter(340, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(341, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3RedRedLoose));
                                            __builder8.AddComponentParameter(342, "Title", "ТОП 3 по % поражений вместе красными:");
                                            __builder8.AddComponentParameter(343, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01"));
                                            __builder8.AddComponentParameter(344, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(345, "\n                                ");
                                        __builder7.OpenComponent<MudBlazor.MudStack>(346);
                                        __builder7.AddComponentParameter(347, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                        __builder7.AddComponentParameter(348, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                        __builder7.AddComponentParameter(349, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(Justify.SpaceAround));
                                        __builder7.AddAttribute(350, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(351);
                                            __builder8.AddComponentParameter(352, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(353, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3RedBlackWin));
                                            __builder8.AddComponentParameter(354, "Title", "ТОП 3 по % побед красный-чёрный:");
                                            // The red-black row keeps the same Player1Roles value
                                            // as the red-red row but uses a different Player2Roles
                                            // value, so it selects games where the partner held
                                            // the other colour.
                                            __builder8.AddComponentParameter(355, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23"));
                                            __builder8.AddComponentParameter(356, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(357, "\n                                    ");
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(358);
                                            __builder8.AddComponentParameter(359, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(360, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3RedBlackLoose));
                                            __builder8.AddComponentParameter(361, "Title", "ТОП 3 по % поражений красный-чёрный:");
                                            __builder8.AddComponentParameter(362, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23"));
                                            __builder8.AddComponentParameter(363, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(364, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudItem>(365);
                                __builder5.AddComponentParameter(366, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                                __builder5.AddAttribute(367, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudPaper>(368);
                                    __builder6.AddComponentParameter(369, "Class", "p-1");
                                    __builder6.AddComponentParameter(370, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
                                    __builder6.AddAttribute(371, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        // The card is chosen per render: a BestGameCitizen record
                                        // shows its heading, video thumbnail and game line; null
                                        // shows a fixed not-found message instead.
                                        if (Statistics.IndividualStatistics.BestGameCitizen != null)
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudStack>(372);
                                            __builder7.AddComponentParameter(373, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                                            __builder7.AddAttribute(374, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.OpenComponent<MudBlazor.MudText>(375);
                                                __builder8.AddComponentParameter(376, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                __builder8.AddComponentParameter(377, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Error));
                                                __builder8.AddComponentParameter(378, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(379, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(380, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddMarkupContent(381, "Лучшая игра мирным (Доп ");
                                                    // The bonus in the heading is read from the first
                                                    // entry of the game's Players list. For AddPoints
                                                    // 0.7 the heading reads "Лучшая игра мирным (Доп
                                                    // 0.7):". Players must have at least one entry
                                                    // whenever the record is set.
                                                    __builder9.AddContent(382, Statistics.IndividualStatistics.BestGameCitizen.Players[0].AddPoints);
                                                    __builder9.AddContent(383, "):");
                                                }));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(384, "\n                                        ");
                                                __builder8.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(385);
                                                // The game's Url goes to YouTubeUrl, and
                                                // GameVideoUrl is a relative path built by
                                                // interpolation. A GameVideoId of 15 gives
                                                // "/gameVideo?gameVideoId=15", and a null id leaves
                                                // the value after "=" empty. The ?. operator here
                                                // cannot yield null because the block is already
                                                // inside the null check.
                                                __builder8.AddComponentParameter(386, "YouTubeUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Statistics.IndividualStatistics.BestGameCitizen.Url));
                                                __builder8.AddComponentParameter(387, "GameVideoUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String?>($"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameCitizen?.GameVideoId}"));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(388, "\n                                        ");
                                                __builder8.OpenComponent<MudBlazor.MudText>(389);
                                                __builder8.AddComponentParameter(390, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                __builder8.AddComponentParameter(391, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Error));
                                                __builder8.AddComponentParameter(392, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(393, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(394, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    // The tournament name and the game/table string are
                                                    // joined by one space. AddContent of a null string
                                                    // renders nothing, so a missing name would leave
                                                    // just the leading space before the game/table
                                                    // string.
                                                    __builder9.AddContent(395, Statistics.IndividualStatistics.BestGameCitizen?.TournamentName);
                                                    __builder9.AddContent(396, " ");
                                                    __builder9.AddContent(397, Statistics.IndividualStatistics.BestGameCitizen?.GetGameNumberTableNumberString());
                                                }));
                                                __builder8.CloseComponent();
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                        else
                                        {
                                            // The fallback asks the user to change the search
                                            // dates. It uses Color.Error regardless of role, while
                                            // the found-game headings use a role colour: Error for
                                            // citizen, Warning for sheriff.
                                            __builder7.OpenComponent<MudBlazor.MudText>(398);
                                            __builder7.AddComponentParameter(399, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                            __builder7.AddComponentParameter(400, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Error));
                                            __builder7.AddComponentParameter(401, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                            __builder7.AddAttribute(402, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddMarkupContent(403, "Лучшая игра мирным не найдена. Попробуйте изменить даты поиска.");
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(404, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudItem>(405);
                                __builder5.AddComponentParameter(406, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                                __builder5.AddAttribute(407, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudPaper>(408);
                                    __builder6.AddComponentParameter(409, "Class", "p-1");
                                    __builder6.AddComponentParameter(410, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
                                    __builder6.AddAttribute(411, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        // The sheriff card mirrors the citizen card, reading
                                        // BestGameSheriff in the same way, including the bonus
                                        // taken from the first player entry, with its headings in
                                        // Color.Warning.
                                        if (Statistics.IndividualStatistics.BestGameSheriff != null)
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudStack>(412);
                                            __builder7.AddComponentParameter(413, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                                            __builder7.AddAttribute(414, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.OpenComponent<MudBlazor.MudText>(415);
                                                __builder8.AddComponentParameter(416, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                __builder8.AddComponentParameter(417, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Warning));
                                                __builder8.AddComponentParameter(418, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(419, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(420, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddMarkupContent(421, "Лучшая игра шерифом (Доп ");
                                                    // Same first-entry rule as the citizen heading:
                                                    // BestGameSheriff.Players must not be empty when the
                                                    // record exists.
                                                    __builder9.AddContent(422, Statistics.IndividualStatistics.BestGameSheriff.Players[0].AddPoints);
                                                    __builder9.AddContent(423, "):");
                                                }));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(424, "\n                                        ");
                                                __builder8.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(425);
                                                __builder8.AddComponentParameter(426, "YouTubeUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Statistics.IndividualStatistics.BestGameSheriff.Url));
                                                __builder8.AddComponentParameter(427, "GameVideoUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String?>($"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameSheriff?.GameVideoId}"));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(428, "\n                                        ");
                                                __builder8.OpenComponent<MudBlazor.MudText>(429);
                                                __builder8.AddComponentParameter(430, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                __builder8.AddComponentParameter(431, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Warning));
                                                __builder8.AddComponentParameter(432, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(433, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(434, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddContent(435, Statistics.IndividualStatistics.BestGameSheriff?.TournamentName);
                                                    __builder9.AddContent(436, " ");
                                                    __builder9.AddContent(437, Statistics.IndividualStatistics.BestGameSheriff?.GetGameNumberTableNumberString());
                                                }));
                                                __builder8.CloseComponent();
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                        else
                                        {
                                            // The sheriff fallback has the same wording pattern
                                            // and the same Color.Error as the citizen fallback.
                                            // Only the role word changes.
                                            __builder7.OpenComponent<MudBlazor.MudText>(438);
                                            __builder7.AddComponentParameter(439, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                            __builder7.AddComponentParameter(440, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Error));
                                            __builder7.AddComponentParameter(441, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                            __builder7.AddAttribute(442, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddMarkupContent(443, "Лучшая игра шерифом не найдена. Попробуйте изменить даты поиска.");
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(444, "\n            ");
                    // The fifth panel mirrors the red tab for the player playing black:
                    // black-black and black-red pair lists, then the best mafia and don games.
                    __builder2.OpenComponent<MudBlazor.MudTabPanel>(445);
                    __builder2.AddComponentParameter(446, "Text", "Чёрным");
                    __builder2.AddAttribute(447, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudPaper>(448);
                        __builder3.AddComponentParameter(449, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                        __builder3.AddComponentParameter(450, "Class", "mafia-paper-for-grid");
                        __builder3.AddAttribute(451, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<MudBlazor.MudGrid>(452);
                            __builder4.AddAttribute(453, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudItem>(454);
                                __builder5.AddComponentParameter(455, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                                __builder5.AddAttribute(456, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudStack>(457);
                                    __builder6.AddComponentParameter(458, "Class", "d-flex flex-wrap");
                                    __builder6.AddComponentParameter(459, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                    __builder6.AddAttribute(460, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<MudBlazor.MudText>(461);
                                        __builder7.AddComponentParameter(462, "Class", "align-self-center");
                                        __builder7.AddComponentParameter(463, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.h6));
                                        __builder7.AddComponentParameter(464, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Primary));
                                        __builder7.AddAttribute(465, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddMarkupContent(466, "Парная статистика чёрным");
                                        }));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(467, "\n                                ");
                                        __builder7.OpenComponent<MudBlazor.MudStack>(468);
                                        __builder7.AddComponentParameter(469, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                        __builder7.AddComponentParameter(470, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                        __builder7.AddComponentParameter(471, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(Justify.SpaceAround));
                                        __builder7.AddAttribute(472, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(473);
                                            __builder8.AddComponentParameter(474, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(475, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3BlackBlackWin));
                                            __builder8.AddComponentParameter(476, "Title", "ТОП 3 по % побед вместе чёрными:");
                                            // The black-black row uses one suffix for both its
                                            // lists. Like the red-red row, it repeats the same
                                            // role value for Player1Roles and Player2Roles.
                                            __builder8.AddComponentParameter(477, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23"));
                                            __builder8.AddComponentParameter(478, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(479, "\n                                    ");
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(480);
                                            __builder8.AddComponentParameter(481, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(482, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3BlackBlackLoose));
                                            __builder8.AddComponentParameter(483, "Title", "ТОП 3 по % поражений вместе чёрными:");
                                            __builder8.AddComponentParameter(484, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23"));
                                            __builder8.AddComponentParameter(485, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(486, "\n                                ");
                                        __builder7.OpenComponent<MudBlazor.MudStack>(487);
                                        __builder7.AddComponentParameter(488, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                        __builder7.AddComponentParameter(489, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                                        __builder7.AddComponentParameter(490, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(Justify.SpaceAround));
                                        __builder7.AddAttribute(491, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(492);
                                            __builder8.AddComponentParameter(493, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(494, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3BlackRedWin));
                                            __builder8.AddComponentParameter(495, "Title", "ТОП 3 по % побед чёрный-красный:");
                                            // The black-red suffix is the red-black suffix with
                                            // the two role values swapped between Player1Roles and
                                            // Player2Roles, so the order of the two query
                                            // parameters decides which player each value applies
                                            // to.
                                            __builder8.AddComponentParameter(496, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01"));
                                            __builder8.AddComponentParameter(497, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(498, "\n                                    ");
                                            __builder8.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(499);
                                            __builder8.AddComponentParameter(500, "WithTooltip", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder8.AddComponentParameter(501, "TopN", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CalnoLix.Models.DTOs.PlayerStatistics.PlayersPairCustomResultDto[]>(Statistics.Top3BlackRedLoose));
                                            __builder8.AddComponentParameter(502, "Title", "ТОП 3 по % поражений чёрный-красный:");
                                            __builder8.AddComponentParameter(503, "ClickUrlTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01"));
                                            __builder8.AddComponentParameter(504, "TitleTypo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                                            __builder8.CloseComponent();
                                        }));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(505, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudItem>(506);
                                __builder5.AddComponentParameter(507, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                                __builder5.AddAttribute(508, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudPaper>(509);
                                    __builder6.AddComponentParameter(510, "Class", "p-1");
                                    __builder6.AddComponentParameter(511, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
                                    __builder6.AddAttribute(512, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        // The mafia card has the same structure as the citizen and
                                        // sheriff cards. BestGameMafia is null-checked once, and
                                        // its Players list must not be empty when it is set.
                                        if (Statistics.IndividualStatistics.BestGameMafia != null)
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudStack>(513);
                                            __builder7.AddComponentParameter(514, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                                            __builder7.AddAttribute(515, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.OpenComponent<MudBlazor.MudText>(516);
                                                __builder8.AddComponentParameter(517, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                // Color.Dark gives the mafia headings a dark role
                                                // colour. It is the only card here that does not use
                                                // an alert-style colour.
                                                __builder8.AddComponentParameter(518, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Dark));
                                                __builder8.AddComponentParameter(519, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(520, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(521, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddMarkupContent(522, "Лучшая игра мафией (Доп ");
                                                    __builder9.AddContent(523, Statistics.IndividualStatistics.BestGameMafia.Players[0].AddPoints);
                                                    __builder9.AddContent(524, "):");
                                                }));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(525, "\n                                        ");
                                                __builder8.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(526);
                                                __builder8.AddComponentParameter(527, "YouTubeUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Statistics.IndividualStatistics.BestGameMafia.Url));
                                                __builder8.AddComponentParameter(528, "GameVideoUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String?>($"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameMafia?.GameVideoId}"));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(529, "\n                                        ");
                                                __builder8.OpenComponent<MudBlazor.MudText>(530);
                                                __builder8.AddComponentParameter(531, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                __builder8.AddComponentParameter(532, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Dark));
                                                __builder8.AddComponentParameter(533, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(534, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(535, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddContent(536, Statistics.IndividualStatistics.BestGameMafia?.TournamentName);
                                                    __builder9.AddContent(537, " ");
                                                    __builder9.AddContent(538, Statistics.IndividualStatistics.BestGameMafia?.GetGameNumberTableNumberString());
                                                }));
                                                __builder8.CloseComponent();
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                        else
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudText>(539);
                                            __builder7.AddComponentParameter(540, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                            __builder7.AddComponentParameter(541, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Error));
                                            __builder7.AddComponentParameter(542, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                            __builder7.AddAttribute(543, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddMarkupContent(544, "Лучшая игра мафией не найдена. Попробуйте изменить даты поиска.");
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(545, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudItem>(546);
                                __builder5.AddComponentParameter(547, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                                __builder5.AddAttribute(548, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudPaper>(549);
                                    __builder6.AddComponentParameter(550, "Class", "p-1");
                                    __builder6.AddComponentParameter(551, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
                                    __builder6.AddAttribute(552, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        // The don card closes the black tab. It reads BestGameDon
                                        // with the same structure and the same non-empty Players
                                        // rule as the other three cards.
                                        if (Statistics.IndividualStatistics.BestGameDon != null)
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudStack>(553);
                                            __builder7.AddComponentParameter(554, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(1));
                                            __builder7.AddAttribute(555, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.OpenComponent<MudBlazor.MudText>(556);
                                                __builder8.AddComponentParameter(557, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                // Color.Info marks the don headings. Each of the
                                                // four role cards uses its own colour for the
                                                // found-game headings, while all four fallbacks
                                                // share Color.Error.
                                                __builder8.AddComponentParameter(558, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Info));
                                                __builder8.AddComponentParameter(559, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(560, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(561, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddMarkupContent(562, "Лучшая игра доном (Доп ");
                                                    __builder9.AddContent(563, Statistics.IndividualStatistics.BestGameDon.Players[0].AddPoints);
                                                    __builder9.AddContent(564, "):");
                                                }));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(565, "\n                                        ");
                                                __builder8.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(566);
                                                __builder8.AddComponentParameter(567, "YouTubeUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Statistics.IndividualStatistics.BestGameDon.Url));
                                                __builder8.AddComponentParameter(568, "GameVideoUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String?>($"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameDon?.GameVideoId}"));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(569, "\n                                        ");
                                                __builder8.OpenComponent<MudBlazor.MudText>(570);
                                                __builder8.AddComponentParameter(571, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                                __builder8.AddComponentParameter(572, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Info));
                                                __builder8.AddComponentParameter(573, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                                __builder8.AddComponentParameter(574, "Style", "font-weight:bold;");
                                                __builder8.AddAttribute(575, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddContent(576, Statistics.IndividualStatistics.BestGameDon?.TournamentName);
                                                    __builder9.AddContent(577, " ");
                                                    __builder9.AddContent(578, Statistics.IndividualStatistics.BestGameDon?.GetGameNumberTableNumberString());
                                                }));
                                                __builder8.CloseComponent();
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                        else
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudText>(579);
                                            __builder7.AddComponentParameter(580, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle1));
                                            __builder7.AddComponentParameter(581, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Error));
                                            __builder7.AddComponentParameter(582, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                                            __builder7.AddAttribute(583, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddMarkupContent(584, "Лучшая игра доном не найдена. Попробуйте изменить даты поиска.");
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            else
            {
                // Waiting branch, reached whenever Statistics is null: a centred stack with a
                // large circular progress indicator and, while Loading is true, two lines of text.
                __builder.OpenComponent<MudBlazor.MudStack>(585);
                __builder.AddComponentParameter(586, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(MudBlazor.Justify.Center));
                __builder.AddComponentParameter(587, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.AlignItems>>(MudBlazor.AlignItems.Center));
                __builder.AddComponentParameter(588, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                __builder.AddAttribute(589, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<MudBlazor.MudProgressCircular>(590);
                    __builder2.AddComponentParameter(591, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Primary));
                    __builder2.AddComponentParameter(592, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(Size.Large));
                    // Indeterminate follows Loading. When Statistics is null and Loading is false,
                    // the circle is still drawn, but not in indeterminate mode, and no text
                    // appears below it.
                    __builder2.AddComponentParameter(593, "Indeterminate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(Loading));
                    __builder2.CloseComponent();
                    // Both wait messages are drawn only while Loading is true, so they disappear
                    // as soon as the flag clears, even if Statistics is still null.
                    if (Loading)
                    {
                        __builder2.OpenComponent<MudBlazor.MudText>(594);
                        __builder2.AddComponentParameter(595, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(MudBlazor.Align.Center));
                        __builder2.AddComponentParameter(596, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.subtitle1));
                        __builder2.AddComponentParameter(597, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                        __builder2.AddAttribute(598, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.AddMarkupContent(599, "В базе ");
                            // The game count in this message is the fixed literal 80000, not a
                            // value read from the data, so the text reads "В базе 80000+ игр..."
                            // no matter how many games the statistics actually cover.
                            __builder3.AddContent(600, 80000);
                            __builder3.AddMarkupContent(601, "+ игр, сбор статистики может занять какое-то время.");
                        }));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(602, "\n                ");
                        __builder2.OpenComponent<MudBlazor.MudText>(603);
                        __builder2.AddComponentParameter(604, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.subtitle1));
                        __builder2.AddComponentParameter(605, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                        __builder2.AddAttribute(606, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            // The second line is a short "please wait" note with the same colour
                            // as the first line but no centring, so it follows the stack's own
                            // alignment.
                            __builder3.AddMarkupContent(607, "Подождите плз...");
                        }));
                        __builder2.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
            }
        }
    }
}
namespace __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentSAndXs
{
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.AspNetCore.Components.Rendering;
    using global::MudBlazor;
    /// <summary>
    /// Holds one static helper per grid column. Each helper opens a MudBlazor PropertyColumn typed
    /// by row type and property type, sets a fixed list of parameters, and closes it. Arguments
    /// come in pairs of sequence number and value, and the caller passes its own literal numbers,
    /// so the column frames keep stable identities between renders.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Builds the tournament column with Property, Title, HeaderStyle, Filterable, Sortable,
        /// HeaderClass, CellClass and CellTemplate. Filterable is a nullable bool, so callers can
        /// pass null to leave filtering to the grid.
        /// </summary>
        public static void CreatePropertyColumn_0<TItem, TProperty>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, string __arg2, int __seq3, bool? __arg3, int __seq4, bool __arg4, int __seq5, string __arg5, int __seq6, string __arg6, int __seq7, RenderFragment<CellContext<TItem>> __arg7)
        {
            // seq is the column's own component frame, and __seq0 to __seq7 number its parameter
            // frames. All parameters must be added immediately after OpenComponent and before
            // CloseComponent, because parameter frames can only follow their owning component
            // frame.
            __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "HeaderStyle", __arg2);
            __builder.AddComponentParameter(__seq3, "Filterable", __arg3);
            __builder.AddComponentParameter(__seq4, "Sortable", __arg4);
            __builder.AddComponentParameter(__seq5, "HeaderClass", __arg5);
            __builder.AddComponentParameter(__seq6, "CellClass", __arg6);
            // CellTemplate takes a RenderFragment of CellContext for the row type. Once set, the
            // column draws cells through this template instead of formatting Property itself.
            __builder.AddComponentParameter(__seq7, "CellTemplate", __arg7);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Builds the date column. This helper has Format and HeaderTemplate but no HeaderStyle or
        /// CellTemplate, so cells show Property formatted by Format, for example year and month
        /// only with "yyyy-MM".
        /// </summary>
        public static void CreatePropertyColumn_1<TItem, TProperty>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, bool? __arg2, int __seq3, bool __arg3, int __seq4, string __arg4, int __seq5, string __arg5, int __seq6, string __arg6, int __seq7, RenderFragment<HeaderContext<TItem>> __arg7)
        {
            __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "Filterable", __arg2);
            __builder.AddComponentParameter(__seq3, "Sortable", __arg3);
            // Format is a .NET format string applied to the property value when the cell is drawn.
            // It only takes effect because no CellTemplate is set in this helper.
            __builder.AddComponentParameter(__seq4, "Format", __arg4);
            __builder.AddComponentParameter(__seq5, "HeaderClass", __arg5);
            __builder.AddComponentParameter(__seq6, "CellClass", __arg6);
            __builder.AddComponentParameter(__seq7, "HeaderTemplate", __arg7);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Builds the place column from Property, the two padding classes and both templates. It
        /// passes no Title and no Format, because the templates draw all header and cell content.
        /// </summary>
        public static void CreatePropertyColumn_2<TItem, TProperty>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, string __arg2, int __seq3, RenderFragment<HeaderContext<TItem>> __arg3, int __seq4, RenderFragment<CellContext<TItem>> __arg4)
        {
            __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "HeaderClass", __arg1);
            __builder.AddComponentParameter(__seq2, "CellClass", __arg2);
            __builder.AddComponentParameter(__seq3, "HeaderTemplate", __arg3);
            __builder.AddComponentParameter(__seq4, "CellTemplate", __arg4);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Builds a numeric column with Title, Format, header and cell classes and a
        /// HeaderTemplate. It is used for AverageBonus, where the caller passes Format "F2" so
        /// values show two decimals.
        /// </summary>
        public static void CreatePropertyColumn_3<TItem, TProperty>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, string __arg2, int __seq3, string __arg3, int __seq4, string __arg4, int __seq5, RenderFragment<HeaderContext<TItem>> __arg5)
        {
            __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "Format", __arg2);
            __builder.AddComponentParameter(__seq3, "HeaderClass", __arg3);
            __builder.AddComponentParameter(__seq4, "CellClass", __arg4);
            __builder.AddComponentParameter(__seq5, "HeaderTemplate", __arg5);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Has the same parameter list and body as the previous helper and is used only for
        /// AverageBonusWon. A change to one bonus column's parameters needs only this helper and
        /// its one call.
        /// </summary>
        public static void CreatePropertyColumn_4<TItem, TProperty>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, string __arg2, int __seq3, string __arg3, int __seq4, string __arg4, int __seq5, RenderFragment<HeaderContext<TItem>> __arg5)
        {
            __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "Format", __arg2);
            __builder.AddComponentParameter(__seq3, "HeaderClass", __arg3);
            __builder.AddComponentParameter(__seq4, "CellClass", __arg4);
            __builder.AddComponentParameter(__seq5, "HeaderTemplate", __arg5);
            __builder.CloseComponent();
        }
        /// <summary>
        /// A third helper with the same body, used for AverageBonusLost. Each bonus column has its
        /// own helper, so the three columns can be changed separately.
        /// </summary>
        public static void CreatePropertyColumn_5<TItem, TProperty>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TItem, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, string __arg2, int __seq3, string __arg3, int __seq4, string __arg4, int __seq5, RenderFragment<HeaderContext<TItem>> __arg5)
        {
            __builder.OpenComponent<global::MudBlazor.PropertyColumn<TItem, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "Format", __arg2);
            __builder.AddComponentParameter(__seq3, "HeaderClass", __arg3);
            __builder.AddComponentParameter(__seq4, "CellClass", __arg4);
            // HeaderTemplate is the last parameter set before the column closes. The Title passed
            // earlier is still given to the column even though the template draws the visible
            // header.
            __builder.AddComponentParameter(__seq5, "HeaderTemplate", __arg5);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
