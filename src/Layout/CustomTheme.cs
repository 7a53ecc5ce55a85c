/*
 * Builds the site's dark MudBlazor theme: a fixed dark-mode color palette plus the left drawer
 * width and app bar height.
 */
using MudBlazor;

namespace CalnoLix.WebUI.Layout;

/// <summary>
/// The site's dark theme, shared by MainLayout and BlankLayout.
/// </summary>
public static class CustomTheme
{
    /// <summary>
    /// Expression-bodied, so every call returns a new MudTheme; each layout that calls it gets its
    /// own instance.
    /// </summary>
    public static MudTheme CreateNew() => new()
    {
        PaletteDark = new PaletteDark
        {
            Primary = "#e53935",
            Secondary = "#ffb300",
            Tertiary = "#26a69a",
            Info = "#42a5f5",
            Success = "#66bb6a",
            Warning = "#ffa726",
            Error = "#ef5350",
            Background = "#121212",
            Surface = "#1e1e24",
            AppbarBackground = "#1a1a20",
            DrawerBackground = "#18181d",
            TextPrimary = "#ececec",
            TextSecondary = "#a8a8b3"
        },
        LayoutProperties = new LayoutProperties
        {
            DrawerWidthLeft = "240px",
            AppbarHeight = "64px"
        }
    };
}
