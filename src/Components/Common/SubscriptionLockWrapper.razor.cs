/*
 * Wraps any child content in a MudBadge that shows the lock icon at the bottom right, with a
 * clickable div holding the content. Whenever CheckSubscribed returns false, a translucent layer
 * is drawn over the content, and a click on the wrapper awaits OpenSubscribeDialog. When it
 * returns true, the content shows plainly and clicks do nothing here. CheckSubscribed is called
 * again on every render and every click, so both follow its current result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public class SubscriptionLockWrapper : BaseViewComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Sequence numbers 0 to 13 mark fixed positions for Blazor's render diff, so each new
        // element needs its own unused number.
        __builder.OpenComponent<MudBadge>(0);
        __builder.AddComponentParameter(1, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LockIcon));
        __builder.AddComponentParameter(2, "Origin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(global::MudBlazor.Origin.BottomRight));
        __builder.AddComponentParameter(3, "Overlap", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(4, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Transparent));
        __builder.AddComponentParameter(5, "BadgeClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LockBadgeClass));
        __builder.AddComponentParameter(6, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Class));
        // BadgeVisible set to false hides only the badge icon; the overlay and click handling
        // still follow CheckSubscribed.
        __builder.AddComponentParameter(7, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(BadgeVisible));
        __builder.AddAttribute(8, "ChildContent", (RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenElement(9, "div");
            // Child clicks bubble up to this div, so a click anywhere on the content reaches
            // HandleClick; the callback targets this component, which re-renders after the handler
            // finishes.
            __builder2.AddAttribute(10, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Func<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs, global::System.Threading.Tasks.Task>>(HandleClick)));
            __builder2.AddAttribute(11, "class", LockOverlayClass);
            __builder2.AddContent(12, ChildContent);

            // The layer is absolutely positioned at full size, so it covers this div only if
            // LockOverlayClass gives it a position; its z-index of 10 lifts it above the content
            // so clicks land on it and bubble to the div.
            if (!CheckSubscribed())
            {
                __builder2.AddMarkupContent(13, "<div style=\"position:absolute;top:0;left:0;width:100%;height:100%;z-index:10;cursor:pointer;background:rgba(255,255,255,0.4);border-radius: var(--mud-default-borderradius);\"></div>");
            }

            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }

    #pragma warning disable 1998
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public string? Class { get; set; }
    [Parameter] public string? LockOverlayClass { get; set; }
    [Parameter] public bool BadgeVisible { get; set; } = true;

    private async Task HandleClick(MouseEventArgs e)
    {
        // The check runs again at click time, so a click goes to the dialog only while not
        // subscribed.
        if (!CheckSubscribed())
        {
            await OpenSubscribeDialog();
        }
    }
}
