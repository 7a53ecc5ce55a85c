/*
 * Builds the application's root UI: an error boundary wraps a router that finds routable
 * components in this assembly. A matched address renders its page inside MainLayout and then moves
 * focus to the page's first h1. An unmatched address sets the page title to "Not found" and shows
 * an alert paragraph inside the same layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Reflection;
using System.Runtime.CompilerServices;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Layout;

#pragma warning disable 1591

namespace CalnoLix.WebUI
{
    public class App : ComponentBase
    {
      protected override void BuildRenderTree(RenderTreeBuilder __builder)
      {
        // The integer arguments are fixed sequence positions that the renderer uses to match
        // elements between renders, so each must stay unique and unchanged for its spot in the
        // tree.
        __builder.OpenComponent<GlobalErrorBoundary>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
          __builder2.OpenComponent<Microsoft.AspNetCore.Components.Routing.Router>(2);
          // Routes are discovered from the assembly that contains App, so pages placed in other
          // assemblies are not matched here.
          __builder2.AddComponentParameter(3, "AppAssembly", (object) typeof (App).Assembly);
          // Found is a template over RouteData, so each successful match yields a fresh fragment
          // built from that route.
          __builder2.AddAttribute(4, "Found", (RenderFragment<RouteData>) ((routeData) =>
            (RenderFragment) ((__builder3) =>
            {
                __builder3.OpenComponent<RouteView>(5);
                __builder3.AddComponentParameter(6, "RouteData", (object) routeData);
                // MainLayout is applied only to pages that do not declare a layout of their own.
                __builder3.AddComponentParameter(7, "DefaultLayout", (object) typeof (MainLayout));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(8, "\n            ");
                // Placed after the view so that after each navigation, focus lands on the first
                // element matching the "h1" selector.
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Routing.FocusOnNavigate>(9);
                __builder3.AddComponentParameter(10, "RouteData", (object) routeData);
                __builder3.AddComponentParameter(11, "Selector", (object) "h1");
                __builder3.CloseComponent();
            })));
            __builder2.AddAttribute(12, "NotFound", (RenderFragment) ((__builder3) =>
      {
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(13);
                __builder3.AddAttribute(14, "ChildContent", (RenderFragment) ((__builder4) => __builder4.AddContent(15, "Not found")));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(16, "\n            ");
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.LayoutView>(17);
                __builder3.AddComponentParameter(18, "Layout", (object) typeof (MainLayout));
                __builder3.AddAttribute(19, "ChildContent", (RenderFragment) ((__builder4) =>
                {
                  __builder4.AddMarkupContent(20, "<p role=\"alert\">Sorry, there\'s nothing at this address.</p>");
                }));
                __builder3.CloseComponent();
              }));
            __builder2.CloseComponent();
          }));
          __builder.CloseComponent();
        }
    }
}
