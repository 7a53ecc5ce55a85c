/*
 * Renders a top bar in two groups: team info (an avatar holding an icon, then the team name and
 * owner title) and resources (coin and crystal counts and a shop button). The displayed values and
 * the click handler all come from AltTopBarBase. This class only lays out markup and keeps no
 * state of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace CalnoLix.WebUI.Components.AltFantasy;

public class AltTopBar : AltTopBarBase
{
    /// <summary>
    /// Builds the bar as one nested tree where each Open call pairs with a later Close, so adding
    /// or removing a child means keeping those pairs balanced.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The number passed to each builder call is a fixed sequence position that Blazor uses to
        // diff one render against the next, so these numbers must stay constant literals rising in
        // source order.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "alt-top-bar");
        __builder.AddAttribute(2, "b-ha8v33wjjg");
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "alt-team-info");
        __builder.AddAttribute(5, "b-ha8v33wjjg");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "alt-avatar-frame");
        __builder.AddAttribute(8, "b-ha8v33wjjg");
        __builder.OpenComponent<MudBlazor.MudAvatar>(9);
        // Size and Color pass through TypeCheck so that a value of the wrong type fails at build
        // time, and they are boxed because component parameters are handed over as object.
        __builder.AddComponentParameter(10, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Medium));
        __builder.AddComponentParameter(11, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Dark));
        // The avatar's content is a RenderFragment lambda writing to its own builder, so the icon
        // renders inside the MudAvatar rather than beside it.
        __builder.AddAttribute(12, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudBlazor.MudIcon>(13);
            __builder2.AddComponentParameter(14, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 1L3 5v6c0 5.55 3.84 10.74 9 12 5.16-1.26 9-6.45 9-12V5l-9-4z\"/>"));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(15, "\n        ");
        __builder.OpenElement(16, "div");
        __builder.AddAttribute(17, "class", "alt-team-details");
        __builder.AddAttribute(18, "b-ha8v33wjjg");
        __builder.OpenElement(19, "div");
        __builder.AddAttribute(20, "class", "alt-team-name");
        __builder.AddAttribute(21, "b-ha8v33wjjg");
        // TeamName and OwnerTitle are added as text content, so any markup inside them is encoded
        // rather than rendered.
        __builder.AddContent(22, TeamName);
        __builder.CloseElement();
        __builder.AddMarkupContent(23, "\n            ");
        __builder.OpenElement(24, "div");
        __builder.AddAttribute(25, "class", "alt-owner-title");
        __builder.AddAttribute(26, "b-ha8v33wjjg");
        __builder.AddContent(27, OwnerTitle);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(28, "\n\n    ");
        __builder.OpenElement(29, "div");
        __builder.AddAttribute(30, "class", "alt-resources");
        __builder.AddAttribute(31, "b-ha8v33wjjg");
        __builder.OpenElement(32, "div");
        __builder.AddAttribute(33, "class", "alt-resource-pill");
        __builder.AddAttribute(34, "b-ha8v33wjjg");
        __builder.AddMarkupContent(35, "<span class=\"alt-resource-icon\" b-ha8v33wjjg>🪙</span>\n            ");
        __builder.OpenElement(36, "span");
        __builder.AddAttribute(37, "class", "alt-gold-value");
        __builder.AddAttribute(38, "b-ha8v33wjjg");
        // N0 adds culture group separators and drops decimals: for example, 1234567 becomes
        // "1,234,567" under an English culture, while Crystals below is written without
        // formatting.
        __builder.AddContent(39, Coins.ToString("N0"));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(40, "\n        ");
        __builder.OpenElement(41, "div");
        __builder.AddAttribute(42, "class", "alt-resource-pill");
        __builder.AddAttribute(43, "b-ha8v33wjjg");
        __builder.AddMarkupContent(44, "<span class=\"alt-resource-icon\" b-ha8v33wjjg>💎</span>\n            ");
        __builder.OpenElement(45, "span");
        __builder.AddAttribute(46, "class", "alt-crystal-value");
        __builder.AddAttribute(47, "b-ha8v33wjjg");
        __builder.AddContent(48, Crystals);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(49, "\n        ");
        __builder.OpenComponent<MudBlazor.MudButton>(50);
        __builder.AddComponentParameter(51, "Variant", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Filled));
        __builder.AddComponentParameter(52, "Class", (object)"alt-shop-btn");
        // Creating the callback with this as receiver routes the click through this component, so
        // a ComponentBase-derived base re-renders it after HandleShopClick completes.
        __builder.AddComponentParameter(53, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, HandleShopClick)));
        __builder.AddAttribute(54, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudBlazor.MudIcon>(55);
            __builder2.AddComponentParameter(56, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4v2h16V4zm1 10v-2l-1-5H4l-1 5v2h1v6h10v-6h4v6h2v-6h1zm-9 4H6v-4h6v4z\"/>"));
            __builder2.AddComponentParameter(57, "Class", (object)"mr-1");
            __builder2.CloseComponent();
            // The SHOP label follows the icon inside the same fragment, so both render within the
            // button.
            __builder2.AddMarkupContent(58, "\n            SHOP\n        ");
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
