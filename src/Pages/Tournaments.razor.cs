/*
 * Renders the old tournaments page as two MudHidden wrappers on the same breakpoint. The desktop
 * component is hidden at medium widths and below, and the inverted wrapper shows the mobile
 * component only there, so one of them is visible at any width. Both components receive the
 * inherited admin flag.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Tournaments;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Страница турниров (старая версия)
/// </summary>
[Route("/tournaments_old")]
public class Tournaments : BaseViewPage
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudHidden>(0);
        // MdAndDown hides this branch on medium, small and extra-small screens.
        builder.AddComponentParameter(1, "Breakpoint", Breakpoint.MdAndDown);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TournamentsComponentDesktop>(0);
            content.AddComponentParameter(1, "IsAdmin", isAdmin);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(3, "\n");

        builder.OpenComponent<MudHidden>(4);
        builder.AddComponentParameter(5, "Breakpoint", Breakpoint.MdAndDown);
        // Invert flips the rule, so this branch shows only where the first one is hidden.
        builder.AddComponentParameter(6, "Invert", true);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TournamentsComponentMobile>(0);
            content.AddComponentParameter(1, "IsAdmin", isAdmin);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
