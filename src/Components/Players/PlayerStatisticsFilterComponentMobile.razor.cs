/*
 * Renders a compact statistics filter panel: a paper container holding a grid whose items host a
 * player picker, a minimum-games field, a date range picker, an online toggle chip, an
 * organization multi-select and a refresh button. Each input is two-way bound to a member
 * inherited from BasePlayerStatisticsFilterComponent. The current value goes down as a parameter,
 * and a change callback writes the new value back into that same member. Because the callback is
 * created with this component as its receiver, the component re-renders after each change. The
 * refresh button hands control to the inherited OnRefreshClick and follows the inherited Loading
 * flag.
 */
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players;

public class PlayerStatisticsFilterComponentMobile : BasePlayerStatisticsFilterComponent
{
    /// <summary>
    /// The first integer in each builder call is a sequence number that Blazor's diff uses to match
    /// frames between renders. Each must stay fixed and unique within its builder, or the diff
    /// rebuilds or mismatches content when the tree changes.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudPaper>(0);
        __builder.AddComponentParameter(1, "Class", "mafia-paper-filter");
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            // MudGrid splits each row into twelve units, so the xs values pair the items into
            // three rows: 6+6 for player and game threshold, 9+3 for date range and online chip,
            // and 10+2 for organizations and refresh.
            __builder2.OpenComponent<global::MudBlazor.MudGrid>(3);
            __builder2.AddComponentParameter(4, "Spacing", 1);
            __builder2.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<global::MudBlazor.MudItem>(6);
                __builder3.AddComponentParameter(7, "xs", 6);
                __builder3.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.SearchPlayerComponent>(9);
                    __builder4.AddComponentParameter(10, "Variant", global::MudBlazor.Variant.Outlined);
                    __builder4.AddComponentParameter(11, "Clearable", false);
                    // The picker receives the currently selected id, which is a nullable int, so
                    // no selection is passed down as null.
                    __builder4.AddComponentParameter(12, "PlayerId", SelectedPlayerId);
                    // The callback stores the picked id, possibly null, back into
                    // SelectedPlayerId. Blazor then re-renders this component, so the new value
                    // flows back down on the next render.
                    __builder4.AddComponentParameter(13, "PlayerIdChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<int>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedPlayerId = __value, SelectedPlayerId)));
                    // This expression identifies the bound member and is supplied together with
                    // the value and the callback, following the two-way binding pattern.
                    __builder4.AddComponentParameter(14, "PlayerIdExpression", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.Nullable<int>>>)(() => SelectedPlayerId));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(15, "\n        ");
                __builder3.OpenComponent<global::MudBlazor.MudItem>(16);
                __builder3.AddComponentParameter(17, "xs", 6);
                __builder3.AddAttribute(18, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // The text field is typed as nullable int to match Filter.MinGamesPlayed. Its
                    // value is read from that property, and the trailing callback writes each edit
                    // back into it. The Filter instance is shared with the base class, so later
                    // filtering reads whatever the user typed there.
                    __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentMobile.TypeInference.CreateMudTextField_0<global::System.Nullable<int>>(__builder4, 19, 20, "p-0 ml-1", 21, true, 22, global::MudBlazor.Color.Primary, 23, "Игр в паре>=", 24, global::MudBlazor.Adornment.Start, 25, global::MudBlazor.Variant.Outlined, 26, "Порог игр", 27, Filter.MinGamesPlayed, 28, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<int>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Filter.MinGamesPlayed = __value, Filter.MinGamesPlayed)));
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(29, "\n        ");
                __builder3.OpenComponent<global::MudBlazor.MudItem>(30);
                __builder3.AddComponentParameter(31, "xs", 9);
                __builder3.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // The date range picker spans nine of the twelve units, so the online chip
                    // fits beside it in the remaining three.
                    __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.MyDateRangeComponent>(33);
                    __builder4.AddComponentParameter(34, "Class", "ml-1");
                    __builder4.AddComponentParameter(35, "HelperTextStart", "Статистика от");
                    __builder4.AddComponentParameter(36, "HelperTextEnd", "Статистика до");
                    __builder4.AddComponentParameter(37, "Variant", global::MudBlazor.Variant.Outlined);
                    __builder4.AddComponentParameter(38, "FilterRange", DateRange);
                    // A newly chosen range replaces the inherited DateRange through this callback.
                    __builder4.AddComponentParameter(39, "FilterRangeChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::MudBlazor.DateRange>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => DateRange = __value, DateRange)));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(40, "\n        ");
                __builder3.OpenComponent<global::MudBlazor.MudItem>(41);
                __builder3.AddComponentParameter(42, "xs", 3);
                __builder3.AddAttribute(43, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudChip<string>>(44);
                    // Each click advances Filter.Online through a three-state cycle: null becomes
                    // true, true becomes false, and false returns to null. The explicit (bool?)
                    // cast gives the inner conditional a nullable result type, which the null
                    // branch needs.
                    __builder4.AddComponentParameter(45, "OnClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                    () => Filter.Online = Filter.Online is null ? true : Filter.Online is true ? false : (bool?)null));
                    __builder4.AddComponentParameter(46, "Size", (global::System.Nullable<global::MudBlazor.Size>)global::MudBlazor.Size.Small);
                    __builder4.AddAttribute(47, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.OpenComponent<global::MudBlazor.MudText>(48);
                        __builder5.AddComponentParameter(49, "Align", global::MudBlazor.Align.Left);
                        __builder5.AddComponentParameter(50, "Typo", global::MudBlazor.Typo.body2);
                        __builder5.AddComponentParameter(51, "Style", "font-weight: bold;");
                        __builder5.AddAttribute(52, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                        {
                            // The label maps the same three states: true shows "Online", false
                            // shows "Offline", and null shows "On+Off". The chip itself holds no
                            // state, so the text always reflects Filter.Online as of the last
                            // render.
                            __builder6.AddContent(53, Filter.Online is true ? "Online" : Filter.Online is false ? "Offline" : "On+Off");

                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(54, "\n        ");
                __builder3.OpenComponent<global::MudBlazor.MudItem>(55);
                __builder3.AddComponentParameter(56, "xs", 10);
                __builder3.AddAttribute(57, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::CalnoLix.WebUI.Components.Common.SelectOrganizationDropdownComponent>(58);
                    // Multi-selection lets the dropdown return several organizations at once,
                    // which is why the bound value is an enumerable rather than a single item.
                    __builder4.AddComponentParameter(59, "SelectionMode", global::MudBlazor.SelectionMode.MultiSelection);
                    __builder4.AddComponentParameter(60, "Caption", "Организации");
                    __builder4.AddComponentParameter(61, "OrganizationsFilter", OrganizationsFilter);
                    // Each change replaces OrganizationsFilter with the dropdown's new collection.
                    __builder4.AddComponentParameter(62, "OrganizationsFilterChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.IEnumerable<global::CalnoLix.Models.MafiaOrganizations>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => OrganizationsFilter = __value, OrganizationsFilter)));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(63, "\n        ");
                __builder3.OpenComponent<global::MudBlazor.MudItem>(64);
                __builder3.AddComponentParameter(65, "xs", 2);
                __builder3.AddAttribute(66, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudFab>(67);
                    // The icon is passed as raw SVG path markup rather than as a named icon
                    // constant.
                    __builder4.AddComponentParameter(68, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>");
                    // A click hands control to the inherited OnRefreshClick, where the actual
                    // reload happens.
                    __builder4.AddComponentParameter(69, "OnClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnRefreshClick));
                    __builder4.AddComponentParameter(70, "Size", global::MudBlazor.Size.Small);
                    __builder4.AddComponentParameter(71, "Color", global::MudBlazor.Color.Primary);
                    // Disabled is bound to Loading, so the button cannot be clicked while Loading
                    // is true. It becomes enabled again on the first render after Loading turns
                    // false.
                    __builder4.AddComponentParameter(72, "Disabled", Loading);
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
