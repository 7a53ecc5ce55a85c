/*
 * Renders the desktop tournament list: a wrapping row of five filter panels sits above a
 * server-paged grid of MafiaTournamentDto rows. Every filter input is two-way bound to a property
 * inherited from BaseTournamentsComponent, so the inherited members hold all filter state and this
 * code only reads and writes them. A keyboard callback on the name field goes to
 * SearchFieldOnEnterExecute, and the round button goes to Search. The grid pulls each page through
 * the inherited ServerData delegate. The render also stores references to the year toggle group
 * and the grid in the fields yearsToggleGroup and dataGrid.
 */
#pragma warning disable CS1591

namespace CalnoLix.WebUI.Components.Tournaments;

/// <summary>
/// Declares only the render tree; every bound property, handler and captured field it uses comes
/// from BaseTournamentsComponent, so layout edits here leave the filtering and loading logic
/// untouched.
/// </summary>
public class TournamentsComponentDesktop : BaseTournamentsComponent
{
    /// <summary>
    /// Runs on every render and rebuilds the tree from the current property values. The integer
    /// before each value is a sequence number that the Blazor diff uses to match frames between
    /// renders, so each number must stay a unique literal and must not be computed or reused for a
    /// different element.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The outer stack is a row with zero spacing, and flex-wrap lets panels drop to a new line
        // when space runs out; the five panel widths 15% + 14% + 42% + 14% + 15% add up to exactly
        // 100%, so widening one panel pushes the last panel onto the next line.
        __builder.OpenComponent<global::MudBlazor.MudStack>(0);
        __builder.AddComponentParameter(1, "Row", (object)true);
        __builder.AddComponentParameter(2, "Class", (object)"d-flex flex-wrap");
        __builder.AddComponentParameter(3, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
        // ChildContent is a RenderFragment lambda that MudStack invokes when it renders its
        // content, so the properties read inside it are read at that moment and not when this
        // method starts.
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudPaper>(5);
            __builder2.AddComponentParameter(6, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddComponentParameter(7, "Width", (object)"15%");
            __builder2.AddComponentParameter(8, "Class", (object)"d-flex flex-wrap align-content-start justify-content-center");
            __builder2.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // The name search field gets a label, the Text variant and align-self-start, a
                // KeyboardEventArgs callback to SearchFieldOnEnterExecute, the current NameFilter
                // value and a setter callback; every keyboard event reaches the handler, which
                // alone decides which key acts.
                global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudTextField_0<string>(__builder3, 10, 11, "Введите часть названия турнира", 12, global::MudBlazor.Variant.Text, 13, "align-self-start", 14, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, SearchFieldOnEnterExecute), 15, NameFilter, 16, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => NameFilter = __value, NameFilter)));
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(17, "\n    ");
            // The second panel (14%) holds the two tri-state toggle groups stacked with spacing 1
            // and centred horizontally.
            __builder2.OpenComponent<global::MudBlazor.MudPaper>(18);
            __builder2.AddComponentParameter(19, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddComponentParameter(20, "Width", (object)"14%");
            __builder2.AddComponentParameter(21, "Class", (object)"d-flex flex-wrap align-content-start justify-content-center");
            __builder2.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudStack>(23);
                __builder3.AddComponentParameter(24, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                __builder3.AddComponentParameter(25, "Class", (object)"d-flex flex-wrap");
                __builder3.AddComponentParameter(26, "Justify", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Justify?>(global::MudBlazor.Justify.Center));
                __builder3.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    // ToggleSelection lets a click on the already selected item clear it, so the
                    // bound bool? ends up true, false or null, which gives three states for each
                    // filter.
                    __builder4.OpenComponent<global::MudBlazor.MudToggleGroup<bool?>>(28);
                    __builder4.AddComponentParameter(29, "SelectionMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SelectionMode>(global::MudBlazor.SelectionMode.ToggleSelection));
                    __builder4.AddComponentParameter(30, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                    __builder4.AddComponentParameter(31, "Dense", (object)"true");
                    __builder4.AddComponentParameter(32, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(PlaylistAssigned));
                    // Two-way binding: the inferred callback assigns the new value to
                    // PlaylistAssigned, and because the callback is created with this as receiver,
                    // this component re-renders after the assignment.
                    __builder4.AddComponentParameter(33, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool?>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool?>(this, __value => PlaylistAssigned = __value, PlaylistAssigned))));
                    __builder4.AddAttribute(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // Two items supply the values true ("Есть видео") and false ("Без видео");
                        // the separating markup only keeps the whitespace text node between them.
                        global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudToggleItem_1<bool?>(__builder5, 35, 36, true, 37, "Есть видео", 38, null);
                        __builder5.AddMarkupContent(39, "\n                ");
                        global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudToggleItem_2<bool?>(__builder5, 40, 41, false, 42, "Без видео", 43, null);
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(44, "\n            ");
                    // Same tri-state pattern as the group above, bound to Past, with true labelled
                    // "Прошлые" and false labelled "Будущие".
                    __builder4.OpenComponent<global::MudBlazor.MudToggleGroup<bool?>>(45);
                    __builder4.AddComponentParameter(46, "SelectionMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SelectionMode>(global::MudBlazor.SelectionMode.ToggleSelection));
                    __builder4.AddComponentParameter(47, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                    __builder4.AddComponentParameter(48, "Dense", (object)"true");
                    __builder4.AddComponentParameter(49, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(Past));
                    __builder4.AddComponentParameter(50, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool?>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool?>(this, __value => Past = __value, Past))));
                    __builder4.AddAttribute(51, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudToggleItem_3<bool?>(__builder5, 52, 53, true, 54, "Прошлые", 55, null);
                        __builder5.AddMarkupContent(56, "\n                ");
                        global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudToggleItem_4<bool?>(__builder5, 57, 58, false, 59, "Будущие", 60, null);
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(61, "\n    ");
            // The widest panel (42%) holds the year multi-select and the organization and region
            // selectors in one wrapping stack.
            __builder2.OpenComponent<global::MudBlazor.MudPaper>(62);
            __builder2.AddComponentParameter(63, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddComponentParameter(64, "Width", (object)"42%");
            __builder2.AddComponentParameter(65, "Class", (object)"d-flex flex-wrap");
            __builder2.AddAttribute(66, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudStack>(67);
                __builder3.AddComponentParameter(68, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                __builder3.AddComponentParameter(69, "Class", (object)"d-flex flex-wrap");
                __builder3.AddAttribute(70, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    // MultiSelection binds a whole set through Values/ValuesChanged, so
                    // YearsFilter holds every selected year at once, and an empty sequence means
                    // no year is selected.
                    __builder4.OpenComponent<global::MudBlazor.MudToggleGroup<int>>(71);
                    __builder4.AddComponentParameter(72, "SelectionMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SelectionMode>(global::MudBlazor.SelectionMode.MultiSelection));
                    __builder4.AddComponentParameter(73, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                    __builder4.AddComponentParameter(74, "Class", (object)"align-self-center");
                    __builder4.AddComponentParameter(75, "Vertical", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder4.AddComponentParameter(76, "Values", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<int>>(YearsFilter));
                    __builder4.AddComponentParameter(77, "ValuesChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.IEnumerable<int>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IEnumerable<int>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Collections.Generic.IEnumerable<int>>(this, __value => YearsFilter = __value, YearsFilter))));
                    __builder4.AddAttribute(78, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // One toggle item is produced for each entry of AllYearsAvailable. All
                        // iterations reuse the same sequence numbers and no key is set, so the
                        // diff matches items by position, and reordering the year list reuses
                        // existing items instead of moving them. The two markup strings are the
                        // unchecked and checked icon paths.
                        foreach (var year in AllYearsAvailable)
                        {
                            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudToggleItem_5<int>(__builder5, 79, 80, year, 81, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m0-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>", 82, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.11 0 2-.9 2-2V5c0-1.1-.89-2-2-2zm-9 14l-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
                        }
                    }));
                    // The reference is written into yearsToggleGroup only after this render is
                    // applied, so the field is still null during initialization and before the
                    // first render completes.
                    __builder4.AddComponentReferenceCapture(83, __value => yearsToggleGroup = (global::MudBlazor.MudToggleGroup<int>)__value);
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(84, "\n            ");
                    // The organization selector runs in MultiSelection mode with WithAml set to
                    // true, and it writes its chosen set back into OrganizationsFilter through the
                    // same setter-callback pattern used for the toggles.
                    __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.SelectOrganizationComponentXl>(85);
                    __builder4.AddComponentParameter(86, "SelectionMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SelectionMode>(global::MudBlazor.SelectionMode.MultiSelection));
                    __builder4.AddComponentParameter(87, "WithAml", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder4.AddComponentParameter(88, "OrganizationsFilter", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Models.MafiaOrganizations>>(OrganizationsFilter));
                    __builder4.AddComponentParameter(89, "OrganizationsFilterChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Models.MafiaOrganizations>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Models.MafiaOrganizations>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Models.MafiaOrganizations>>(this, __value => OrganizationsFilter = __value, OrganizationsFilter))));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(90, "\n            ");
                    // The region selector follows the same two-way pattern with RegionsFilter,
                    // which holds a multi-selection of Regions values.
                    __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.SelectRegionComponent>(91);
                    __builder4.AddComponentParameter(92, "SelectionMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SelectionMode>(global::MudBlazor.SelectionMode.MultiSelection));
                    __builder4.AddComponentParameter(93, "RegionsFilter", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Utils.Regions>>(RegionsFilter));
                    __builder4.AddComponentParameter(94, "RegionsFilterChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Utils.Regions>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Utils.Regions>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Utils.Regions>>(this, __value => RegionsFilter = __value, RegionsFilter))));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(95, "\n    ");
            // The fourth panel (14%) holds the member-count range as two nullable integer fields
            // stacked with zero spacing.
            __builder2.OpenComponent<global::MudBlazor.MudPaper>(96);
            __builder2.AddComponentParameter(97, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddComponentParameter(98, "Width", (object)"14%");
            __builder2.AddComponentParameter(99, "Class", (object)"d-flex flex-wrap align-content-start justify-content-center");
            __builder2.AddAttribute(100, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudStack>(101);
                __builder3.AddComponentParameter(102, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                __builder3.AddComponentParameter(103, "Class", (object)"d-flex flex-wrap");
                __builder3.AddAttribute(104, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    // Because the field is typed int?, clearing it sets MembersCountFromFilter to
                    // null instead of 0; nothing in this markup makes the lower bound not exceed
                    // the upper one, so a From of 30 and a To of 10 are both stored as entered.
                    global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudNumericField_6<int?>(__builder4, 105, 106, "Число участников от", 107, global::MudBlazor.Variant.Text, 108, global::MudBlazor.Size.Small, 109, true, 110, MembersCountFromFilter, 111, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int?>(this, __value => MembersCountFromFilter = __value, MembersCountFromFilter)));
                    __builder4.AddMarkupContent(112, "\n            ");
                    // Upper bound of the range, bound to MembersCountToFilter with the same
                    // nullable behaviour as the lower bound.
                    global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateMudNumericField_7<int?>(__builder4, 113, 114, "Число участников до", 115, global::MudBlazor.Variant.Text, 116, global::MudBlazor.Size.Small, 117, true, 118, MembersCountToFilter, 119, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int?>(this, __value => MembersCountToFilter = __value, MembersCountToFilter)));
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(120, "\n    ");
            __builder2.OpenComponent<global::MudBlazor.MudPaper>(121);
            __builder2.AddComponentParameter(122, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddComponentParameter(123, "Width", (object)"15%");
            __builder2.AddComponentParameter(124, "Class", (object)"d-flex flex-wrap justify-content-end align-content-center");
            __builder2.AddAttribute(125, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // The last panel (15%) pushes a large primary-coloured round button to the right
                // edge and centres it vertically.
                __builder3.OpenComponent<global::MudBlazor.MudFab>(126);
                __builder3.AddComponentParameter(127, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                __builder3.AddComponentParameter(128, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>"));
                // A click invokes Search through an EventCallback whose receiver is this, so this
                // component re-renders once the returned task finishes.
                __builder3.AddComponentParameter(129, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Search)));
                __builder3.AddComponentParameter(130, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(131, "\n\n");
        // The grid does not hold its rows: it calls ServerData with a GridState that carries the
        // current page, the page size of 20 and the sort settings, then shows whatever GridData
        // comes back. Dense rows keep the list compact.
        __builder.OpenComponent<global::MudBlazor.MudDataGrid<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>(132);
        __builder.AddComponentParameter(133, "ServerData", (object)(new global::System.Func<global::MudBlazor.GridState<global::CalnoLix.Models.DTOs.MafiaTournamentDto>, global::System.Threading.Tasks.Task<global::MudBlazor.GridData<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>>(ServerData)));
        __builder.AddComponentParameter(134, "RowsPerPage", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20));
        __builder.AddComponentParameter(135, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddAttribute(136, "Columns", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            // Plain property column for Id, titled "Nr".
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreatePropertyColumn_8<global::CalnoLix.Models.DTOs.MafiaTournamentDto, int>(__builder2, 137, null, 138, x => x.Id, 139, "Nr");
            __builder2.AddMarkupContent(140, "\n        ");
            // The name column is a template column: the grid calls the lambda once per row with a
            // CellContext, and context.Item is the DTO of that row.
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateTemplateColumn_9<global::CalnoLix.Models.DTOs.MafiaTournamentDto>(__builder2, 141, null, 142, (global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>)((global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto> context) => (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudStack>(143);
                __builder3.AddComponentParameter(144, "Row", (object)true);
                __builder3.AddAttribute(145, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudLink>(146);
                    __builder4.AddComponentParameter(147, "Underline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Underline>(global::MudBlazor.Underline.Always));
                    // The link target comes from a plain text substitution of the "<0>"
                    // placeholder: a template ending in "/<0>" and an Id of 42 yield the same text
                    // ending in "/42". A template without "<0>" gives the same link for every row.
                    __builder4.AddComponentParameter(148, "Href", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TournamentUrlTemplate.Replace("<0>", context.Item.Id.ToString())));
                    __builder4.AddComponentParameter(149, "Target", (object)"_Blank");
                    __builder4.AddAttribute(150, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // The link text is the tournament name as stored in the DTO.
                        __builder5.AddContent(151, context.Item.Name);
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            })));
            __builder2.AddMarkupContent(152, "\n        ");
            // The URL column shows a logo next to the raw URL, both taken from the row's Url.
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateTemplateColumn_10<global::CalnoLix.Models.DTOs.MafiaTournamentDto>(__builder2, 153, null, 154, (global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>)((global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto> context) => (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudStack>(155);
                __builder3.AddComponentParameter(156, "Row", (object)true);
                __builder3.AddAttribute(157, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<global::MudBlazor.MudImage>(158);
                    // The null check keeps GetOrganizationLogo from being called with a null Url;
                    // in that case the image gets a null Src, and the null-forgiving operator only
                    // silences the nullable warning.
                    __builder4.AddComponentParameter(159, "Src", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(context.Item.Url is null ? null! : global::CalnoLix.Utils.MafiaHelpers.GetOrganizationLogo(context.Item.Url)));
                    __builder4.AddComponentParameter(160, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(25));
                    __builder4.AddComponentParameter(161, "Class", (object)"rounded-lg");
                    // The logo is fixed at 25 by 25 with rounded corners, so every row shows it at
                    // the same size whatever the source image size.
                    __builder4.AddComponentParameter(162, "Width", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(25));
                    __builder4.AddComponentParameter(163, "Height", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(25));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(164, "\n                    ");
                    __builder4.OpenComponent<global::MudBlazor.MudLink>(165);
                    // The URL is used unchanged as both link target and visible text, so a null
                    // Url leaves the link empty.
                    __builder4.AddComponentParameter(166, "Href", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(context.Item.Url));
                    __builder4.AddComponentParameter(167, "Target", (object)"_Blank");
                    __builder4.AddAttribute(168, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(169, context.Item.Url);
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            })));
            __builder2.AddMarkupContent(170, "\n        ");
            // Date column for the nullable DateTime; no title argument is passed, so the grid
            // falls back to its default header for the column.
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreatePropertyColumn_11<global::CalnoLix.Models.DTOs.MafiaTournamentDto, global::System.DateTime?>(__builder2, 171, null, 172, x => x.Date);
            __builder2.AddMarkupContent(173, "\n        ");
            // Member count column titled "Участники"; rows with a null MembersCount show an empty
            // cell.
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreatePropertyColumn_12<global::CalnoLix.Models.DTOs.MafiaTournamentDto, int?>(__builder2, 174, null, 175, "Участники", 176, x => x.MembersCount);
            __builder2.AddMarkupContent(177, "\n        ");
            // "Отменен" column: a checkbox shows the row's Canceled value.
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateTemplateColumn_13<global::CalnoLix.Models.DTOs.MafiaTournamentDto>(__builder2, 178, null, 179, "Отменен", 180, (global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>)((global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto> context) => (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudCheckBox<bool?>>(181);
                __builder3.AddComponentParameter(182, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(context.Item.Canceled));
                // Editing is allowed only when IsAdmin is true; for other users the box is display
                // only.
                __builder3.AddComponentParameter(183, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!IsAdmin));
                // The handler ignores the new checkbox value c and passes the whole row DTO to
                // SetCanceledForTournament, so that method works out the change from the item
                // itself.
                __builder3.AddComponentParameter(184, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool?>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, (global::System.Func<bool?, global::System.Threading.Tasks.Task>)(c => SetCanceledForTournament(context.Item)))));
                __builder3.CloseComponent();
            })));
            __builder2.AddMarkupContent(185, "\n        ");
            // "Отменен Вручную" column: a checkbox shows the row's HardCanceled value, locked
            // unless IsAdmin is true.
            global::__Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop.TypeInference.CreateTemplateColumn_14<global::CalnoLix.Models.DTOs.MafiaTournamentDto>(__builder2, 186, null, 187, "Отменен Вручную", 188, (global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>)((global::MudBlazor.CellContext<global::CalnoLix.Models.DTOs.MafiaTournamentDto> context) => (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<global::MudBlazor.MudCheckBox<bool?>>(189);
                __builder3.AddComponentParameter(190, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(context.Item.HardCanceled));
                __builder3.AddComponentParameter(191, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!IsAdmin));
                // As in the previous column, the new box value is discarded and the row DTO goes
                // to SetCanceledForTournament.
                __builder3.AddComponentParameter(192, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool?>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, (global::System.Func<bool?, global::System.Threading.Tasks.Task>)(c => SetCanceledForTournament(context.Item)))));
                __builder3.CloseComponent();
            })));
        }));
        // The pager sits below the rows and drives the page changes that lead to further
        // ServerData calls.
        __builder.AddAttribute(193, "PagerContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudDataGridPager<global::CalnoLix.Models.DTOs.MafiaTournamentDto>>(194);
            __builder2.CloseComponent();
        }));
        // The grid instance is stored in dataGrid once rendering completes, giving code that holds
        // the field access to the grid; before the first render the field is null.
        __builder.AddComponentReferenceCapture(195, __value => dataGrid = (global::MudBlazor.MudDataGrid<global::CalnoLix.Models.DTOs.MafiaTournamentDto>)__value);
        __builder.CloseComponent();
        __builder.AddMarkupContent(196, "\n\n");
        // This style element is not scoped to the component, so it hides vertical overflow on
        // every .mud-table-container in the document while this component is on screen.
        __builder.AddMarkupContent(197, "<style>\n    .mud-table-container {\n        overflow-y: hidden;\n    }\n</style>");
    }
}
