/*
 * Shows player statistics through one of four layout components chosen by screen width, each given
 * the inherited isAdmin and loggedIn flags. MudHidden hides its content while the screen matches
 * its Breakpoint, so nesting two of them leaves a single band of widths. Checked breakpoint by
 * breakpoint from Xs to Xxl, exactly one component is visible at any width.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/player-old")]
public class Player : BaseViewPage
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Hidden at Lg and below, so this shows only at Xl and wider, including Xxl.
        __builder.OpenComponent<MudHidden>(0);
        __builder.AddComponentParameter(1, "Breakpoint", (object) Breakpoint.LgAndDown);
        __builder.AddAttribute(2, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<PlayerStatisticsComponentXlAndXxl>(3);
            __builder2.AddComponentParameter(4, "IsAdmin", (object) this.isAdmin);
            __builder2.AddComponentParameter(5, "LoggedIn", (object) this.loggedIn);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\n");
        // The outer block hides at Xl and up and the inner block hides at Md and below, which
        // leaves only Lg. At an Lg width this is the only visible block: the first hides at
        // LgAndDown, and the next two hide at LgAndUp and MdAndUp.
        __builder.OpenComponent<MudHidden>(7);
        __builder.AddComponentParameter(8, "Breakpoint", (object) Breakpoint.XlAndUp);
        __builder.AddAttribute(9, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<MudHidden>(10);
            __builder2.AddComponentParameter(11, "Breakpoint", (object) Breakpoint.MdAndDown);
            __builder2.AddAttribute(12, "ChildContent", (RenderFragment) (__builder3 =>
            {
                __builder3.OpenComponent<PlayerStatisticsComponentLg>(13);
                __builder3.AddComponentParameter(14, "IsAdmin", (object) this.isAdmin);
                __builder3.AddComponentParameter(15, "LoggedIn", (object) this.loggedIn);
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(16, "\n");
        // The outer block hides at Lg and up and the inner block hides at Sm and below, which
        // leaves only Md.
        __builder.OpenComponent<MudHidden>(17);
        __builder.AddComponentParameter(18, "Breakpoint", (object) Breakpoint.LgAndUp);
        __builder.AddAttribute(19, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<MudHidden>(20);
            __builder2.AddComponentParameter(21, "Breakpoint", (object) Breakpoint.SmAndDown);
            __builder2.AddAttribute(22, "ChildContent", (RenderFragment) (__builder3 =>
            {
                __builder3.OpenComponent<PlayerStatisticsComponentMd>(23);
                __builder3.AddComponentParameter(24, "IsAdmin", (object) this.isAdmin);
                __builder3.AddComponentParameter(25, "LoggedIn", (object) this.loggedIn);
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(26, "\n");
        // Hidden at Md and up, so this shows only at Sm and Xs widths.
        __builder.OpenComponent<MudHidden>(27);
        __builder.AddComponentParameter(28, "Breakpoint", (object) Breakpoint.MdAndUp);
        __builder.AddAttribute(29, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<PlayerStatisticsComponentSAndXs>(30);
            __builder2.AddComponentParameter(31, "IsAdmin", (object) this.isAdmin);
            __builder2.AddComponentParameter(32, "LoggedIn", (object) this.loggedIn);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
