/*
 * Draws an SVG icon. Each time parameters are set, it asks SvgIcons for the markup for Icon and
 * Color and stores it in iconContent.
 */
using CalnoLix.WebUI.Helpers;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common;

public partial class MafiaIconComponent : ComponentBase
{
    [Inject]
    private SvgIcons SvgIcons { get; set; } = null!;

    [Parameter]
    public required MafiaIcon Icon { get; set; }

    [Parameter]
    public MudBlazor.Size Size { get; set; } = MudBlazor.Size.Medium;

    [Parameter]
    public MafiaColor? Color { get; set; }

    private string? iconContent;
    private string? viewBox;

    /// <summary>
    /// The icon is fetched again on every parameter update, so a change of Icon or Color takes
    /// effect.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var icon = await SvgIcons.GetIcon(Icon, Color);
        this.iconContent = icon;
    }
}
