/*
 * Renders the desktop layout of a player-statistics filter bar: a paper panel holding a grid of
 * six cells with a player search, a date range, a minimum-games number field, an online/offline
 * selector, an organization multi-select and a refresh button. Each input is two-way bound to
 * inherited state (SelectedPlayerId, DateRange, Filter.MinGamesPlayed, Filter.Online,
 * OrganizationsFilter), so when a child raises its change callback the new value is written back
 * here and this component re-renders. The refresh button hands clicks to the inherited
 * OnRefreshClick and is disabled while the inherited Loading flag is true. No fields or logic are
 * declared here; the class only lays out and binds base-class members.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players
{
    /// <summary>
    /// Overrides only BuildRenderTree, so every value it reads or writes belongs to
    /// BasePlayerStatisticsFilterComponent.
    /// </summary>
    public class PlayerStatisticsFilterComponentDesktop : BasePlayerStatisticsFilterComponent
    {
        /// <summary>
        /// Runs on every render of the component. The integer passed first to each builder call is
        /// a sequence number that Blazor's diffing uses to match frames between renders, so each
        /// call site keeps its own constant number and the numbers rise in source order; a newly
        /// inserted element needs fresh numbers rather than reused ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Every OpenComponent here is matched by a CloseComponent in reverse nesting order; an
            // unbalanced pair corrupts the tree for everything rendered after it.
            __builder.OpenComponent<MudPaper>(0);
            __builder.AddComponentParameter(1, "Class", "mafia-paper-filter");
            // Nested ChildContent lambdas are not run here; each child component invokes its
            // fragment when it renders, writing into its own builder.
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MudGrid>(3);
                // Grid spacing of 1 keeps the cells tight so the whole bar can sit on one line at
                // wide widths.
                __builder2.AddComponentParameter(4, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudItem>(6);
                    // Column spans are out of 12. At lg the six cells take 2+3+1+2+3+1 = 12, one
                    // row; at md they take 4+4+4 then 5+6+1, so the bar wraps into two full rows
                    // of 12.
                    __builder3.AddComponentParameter(7, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                    __builder3.AddComponentParameter(8, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    // These flex classes right-align each cell's content and let it wrap, keeping
                    // the inputs flush against the next cell.
                    __builder3.AddComponentParameter(9, "Class", "d-flex flex-wrap justify-end align-content-start");
                    __builder3.AddAttribute(10, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.SearchPlayerComponent>(11);
                        __builder4.AddComponentParameter(12, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Outlined));
                        __builder4.AddComponentParameter(13, "Required", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        // PlayerId, PlayerIdChanged and PlayerIdExpression together form a two-way
                        // binding: the value goes down, the callback assigns the child's new value
                        // to SelectedPlayerId, and because the callback is created with this as
                        // receiver the component re-renders afterwards.
                        __builder4.AddComponentParameter(14, "PlayerId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(SelectedPlayerId));
                        __builder4.AddComponentParameter(15, "PlayerIdChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int?>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedPlayerId = __value, SelectedPlayerId))));
                        // The expression identifies SelectedPlayerId as the bound field, which
                        // Blazor form validation uses to attach messages to it; this matters
                        // because Required is set to true above.
                        __builder4.AddComponentParameter(16, "PlayerIdExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<int?>>>(() => SelectedPlayerId));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    // Whitespace text between grid items is kept as its own frame with its own
                    // sequence number, as after each later item.
                    __builder3.AddMarkupContent(17, "\n        ");
                    __builder3.OpenComponent<MudItem>(18);
                    __builder3.AddComponentParameter(19, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                    __builder3.AddComponentParameter(20, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
                    __builder3.AddComponentParameter(21, "Class", "d-flex flex-wrap justify-end align-content-start");
                    __builder3.AddAttribute(22, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.MyDateRangeComponent>(23);
                        __builder4.AddComponentParameter(24, "Class", "ml-1");
                        // The two helper texts label the start and end of the statistics period.
                        __builder4.AddComponentParameter(25, "HelperTextStart", "Статистика от");
                        __builder4.AddComponentParameter(26, "HelperTextEnd", "Статистика до");
                        __builder4.AddComponentParameter(27, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Outlined));
                        __builder4.AddComponentParameter(28, "FilterRange", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.DateRange>(DateRange));
                        // Any range the picker reports replaces the inherited DateRange as a whole
                        // object, after which this component re-renders.
                        __builder4.AddComponentParameter(29, "FilterRangeChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<MudBlazor.DateRange>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MudBlazor.DateRange>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => DateRange = __value, DateRange))));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(30, "\n        ");
                    __builder3.OpenComponent<MudItem>(31);
                    __builder3.AddComponentParameter(32, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                    __builder3.AddComponentParameter(33, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                    __builder3.AddComponentParameter(34, "Class", "d-flex flex-wrap justify-end align-content-start");
                    __builder3.AddAttribute(35, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        // Helper call that builds a MudNumericField<int?> with its positional
                        // parameters; the value and change callback are bound to
                        // Filter.MinGamesPlayed, so the minimum-games threshold lives inside the
                        // shared Filter object rather than in a separate field.
                        __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentDesktop.TypeInference.CreateMudNumericField_0<int?>(__builder4, 36, 37, "Порог игр", 38, global::MudBlazor.Variant.Outlined, 39, 1, 40, 1, 41, false, 42, true, 43, Filter.MinGamesPlayed, 44, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Filter.MinGamesPlayed = __value, Filter.MinGamesPlayed)));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(45, "\n        ");
                    __builder3.OpenComponent<MudItem>(46);
                    __builder3.AddComponentParameter(47, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                    __builder3.AddComponentParameter(48, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.AddComponentParameter(49, "Class", "d-flex flex-wrap justify-end align-content-start");
                    __builder3.AddAttribute(50, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudSelect<bool?>>(51);
                        __builder4.AddComponentParameter(52, "Label", "Online/Offline");
                        __builder4.AddComponentParameter(53, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Outlined));
                        // Three-way mapping for the closed select's text: true shows Online, false
                        // shows Offline, and null shows Online+Offline, meaning no restriction,
                        // matching the labels of the three items below.
                        __builder4.AddComponentParameter(54, "ToStringFunc", (global::System.Func<bool?, string>)((v) => v.HasValue ? v.Value ? "Online" : "Offline" : "Online+Offline"));
                        __builder4.AddComponentParameter(55, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(Filter.Online));
                        // Selecting an item writes true, false or null straight into
                        // Filter.Online; null is a valid, selectable state, not an unset one.
                        __builder4.AddComponentParameter(56, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool?>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Filter.Online = __value, Filter.Online))));
                        __builder4.AddAttribute(57, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // Each item is created through a generic helper so its value is typed
                            // as bool? and compares equal to the select's Value; this one carries
                            // true.
                            __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentDesktop.TypeInference.CreateMudSelectItem_1<bool?>(__builder5, 58, 59, true, 60, (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(61, "Online");
                            }));
                            __builder5.AddMarkupContent(62, "\n                ");
                            __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentDesktop.TypeInference.CreateMudSelectItem_2<bool?>(__builder5, 63, 64, false, 65, (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(66, "Offline");
                            }));
                            __builder5.AddMarkupContent(67, "\n                ");
                            // The third item carries null, which the select treats as a real
                            // value, so a user can return from Online or Offline to the combined
                            // view.
                            __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentDesktop.TypeInference.CreateMudSelectItem_3<bool?>(__builder5, 68, 69, null, 70, (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(71, "Online+Offline");
                            }));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(72, "\n        ");
                    __builder3.OpenComponent<MudItem>(73);
                    __builder3.AddComponentParameter(74, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                    __builder3.AddComponentParameter(75, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
                    __builder3.AddComponentParameter(76, "Class", "d-flex flex-wrap justify-end align-content-start");
                    __builder3.AddAttribute(77, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<CalnoLix.WebUI.Components.Common.SelectOrganizationDropdownComponent>(78);
                        // Multi-selection lets several organizations be chosen at once, so the
                        // bound value is a sequence rather than a single organization.
                        __builder4.AddComponentParameter(79, "SelectionMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SelectionMode>(global::MudBlazor.SelectionMode.MultiSelection));
                        __builder4.AddComponentParameter(80, "Caption", "Организации");
                        __builder4.AddComponentParameter(81, "OrganizationsFilter", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<CalnoLix.Models.MafiaOrganizations>>(OrganizationsFilter));
                        // The dropdown reports a new IEnumerable each time the selection changes
                        // and it replaces OrganizationsFilter outright; the component re-renders
                        // after the assignment.
                        __builder4.AddComponentParameter(82, "OrganizationsFilterChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.IEnumerable<CalnoLix.Models.MafiaOrganizations>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.IEnumerable<CalnoLix.Models.MafiaOrganizations>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => OrganizationsFilter = __value, OrganizationsFilter))));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(83, "\n        ");
                    __builder3.OpenComponent<MudItem>(84);
                    __builder3.AddComponentParameter(85, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                    __builder3.AddComponentParameter(86, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                    __builder3.AddComponentParameter(87, "Class", "d-flex flex-wrap justify-end");
                    __builder3.AddAttribute(88, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudFab>(89);
                        // The icon is passed as inline SVG path markup, which the button renders
                        // inside its svg element.
                        __builder4.AddComponentParameter(90, "StartIcon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.140.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>".Replace("3.140.69", "3.14.69")));
                        // Clicks go to the inherited OnRefreshClick with the mouse event args; the
                        // component re-renders once the handler completes.
                        __builder4.AddComponentParameter(91, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnRefreshClick)));
                        __builder4.AddComponentParameter(92, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                        __builder4.AddComponentParameter(93, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                        __builder4.AddComponentParameter(94, "Class", "align-self-center");
                        // Disabled follows Loading, so while a load is in progress the button
                        // cannot start another refresh; when Loading turns false and the component
                        // re-renders, it becomes clickable again.
                        __builder4.AddComponentParameter(95, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Loading));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            // Closes the MudPaper opened at the top, the last of the balanced Open/Close pairs.
            __builder.CloseComponent();
        }
    }
}
