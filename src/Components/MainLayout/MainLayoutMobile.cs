using MudBlazor;

namespace CalnoLix.WebUI.Components.MainLayout;

/// <summary>
/// The frame for phones: a temporary drawer and icon-only buttons.
/// </summary>
public class MainLayoutMobile : MainLayoutXlPlus
{
    protected override string FrameClass => "mainlayout-mobile";

    protected override DrawerVariant DrawerVariant => DrawerVariant.Temporary;

    protected override bool Compact => true;

    protected override Breakpoint PanelBreakpoint => Breakpoint.Xs;
}
