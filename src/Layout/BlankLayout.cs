/*
 * Renders a layout that applies the custom MudBlazor theme in dark mode and mounts the popover,
 * dialog and snackbar providers, then places the routed page Body after them with nothing else
 * around it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Layout;

public class BlankLayout : LayoutComponentBase
{
    private readonly MudTheme customDarkTheme = CustomTheme.CreateNew();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", customDarkTheme);
        builder.AddComponentParameter(2, "IsDarkMode", true);
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n");
        builder.OpenComponent<MudPopoverProvider>(4);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n");
        builder.OpenComponent<MudDialogProvider>(6);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\n");
        builder.OpenComponent<MudSnackbarProvider>(8);
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n");
        // Body is added after every provider, so the page content comes after them in the output.
        builder.AddContent(10, Body);
    }
}
