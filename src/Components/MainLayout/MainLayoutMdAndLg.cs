using MudBlazor;

namespace CalnoLix.WebUI.Components.MainLayout;

/// <summary>
/// The frame for medium and large screens: the Xl frame with a mini drawer.
/// </summary>
public class MainLayoutMdAndLg : MainLayoutXlPlus
{
    protected override string FrameClass => "mainlayout-md";

    protected override DrawerVariant DrawerVariant => DrawerVariant.Mini;

    protected override Breakpoint PanelBreakpoint => Breakpoint.Md;
}
