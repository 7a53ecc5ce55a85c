/*
 * Renders a wrapper div around the child content and, only when a fantasy is active and not
 * dismissed, puts a hint toast with an arrow, text and a close button before that content. The
 * component keeps no dismissal state of its own: the close button calls OnDismiss, and the parent
 * must set IsDismissed to hide the toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.MainLayout;

public class FantasyActiveHint : ComponentBase
{
    /// <summary>
    /// This scope attribute is added to each element and written into both raw markup spans, so
    /// every one of them matches the same scoped CSS selectors.
    /// </summary>
    private const string ScopeAttribute = "b-vl4n311zau";

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public bool HasActiveFantasy { get; set; }

    [Parameter]
    public bool IsDismissed { get; set; }

    [Parameter]
    public EventCallback OnDismiss { get; set; }

    private bool IsVisible => HasActiveFantasy && !IsDismissed;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fantasy-hint-wrapper");
        builder.AddAttribute(2, ScopeAttribute);

        if (IsVisible)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "fantasy-hint-toast");
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddMarkupContent(6, "<span class=\"fantasy-hint-arrow\" " + ScopeAttribute + "></span>\n            ");
            builder.AddMarkupContent(7, "<span class=\"fantasy-hint-text\" " + ScopeAttribute + ">На сайте активна фэнтези</span>\n            ");

            builder.OpenComponent<MudIconButton>(8);
            builder.AddComponentParameter(9, "Icon", Icons.Material.Filled.Close);
            builder.AddComponentParameter(10, "Size", Size.Small);
            // The click is forwarded to OnDismiss, and the mouse event arguments are dropped.
            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDismiss));
            builder.AddComponentParameter(12, "Class", "fantasy-hint-close");
            builder.CloseComponent();

            builder.CloseElement();
        }

        // The child content renders after the toast inside the same wrapper, whether or not the
        // toast is shown.
        builder.AddContent(13, ChildContent);
        builder.CloseElement();
    }
}
