/*
 * Serves a page that sets the browser tab title and hands all other content to
 * MemorialDataComponent, passing it no parameters.
 */
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages;

[Route("/memorial")]
public class MemorialData : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder2 =>
        {
            __builder2.AddMarkupContent(2, "Мафиозный Мемориал");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(3, "\n\n");
        __builder.OpenComponent<MemorialDataComponent>(4);
        __builder.CloseComponent();
    }
}
