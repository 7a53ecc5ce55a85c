/*
 * Renders a small icon button inside a tooltip that opens only from code. A click copies the
 * TextToCopy parameter through the injected clipboard service, then shows the tooltip for about a
 * second. The tooltip's visibility is kept in a private flag that the click handler sets and the
 * tooltip's change callback writes back.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using NetcodeHub.Packages.Extensions.Clipboard;

namespace CalnoLix.WebUI.Components.Common;

public class CopyToClipboardButtonComponent : ComponentBase
{
    private const string CopyIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";

    private bool tooltipsVisible;

    [Inject]
    private ClipboardService ClipboardService { get; set; } = null!;
    [Parameter]
    public string TextToCopy { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, nameof(MudTooltip.Text), "Скопировано");
        // All three trigger flags are off, so only the Visible parameter, set by the click
        // handler, can open the tooltip.
        builder.AddComponentParameter(2, nameof(MudTooltip.ShowOnClick), false);
        builder.AddComponentParameter(3, nameof(MudTooltip.ShowOnHover), false);
        builder.AddComponentParameter(4, nameof(MudTooltip.ShowOnFocus), false);
        builder.AddComponentParameter(5, nameof(MudTooltip.Visible), tooltipsVisible);
        // Writes back any visibility change the tooltip reports, so the flag matches the tooltip
        // on the next render.
        builder.AddComponentParameter(6, nameof(MudTooltip.VisibleChanged),
            EventCallback.Factory.Create<bool>(this, value => tooltipsVisible = value));
        builder.AddAttribute(7, nameof(MudTooltip.ChildContent), (RenderFragment)(content =>
        {
            content.OpenComponent<MudIconButton>(8);
            content.AddComponentParameter(9, nameof(MudIconButton.Icon), CopyIcon);
            content.AddComponentParameter(10, nameof(MudIconButton.Size), Size.Small);
            content.AddComponentParameter(11, nameof(MudIconButton.OnClick),
                EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyToClipboardAsync(TextToCopy)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task CopyToClipboardAsync(string text)
    {
        // A null parameter makes the click do nothing.
        if (text is not null)
        {
            await ClipboardService.CopyAsync(text);
            tooltipsVisible = true;
            // Re-renders right away so the tooltip stays visible during the delay.
            StateHasChanged();
            await Task.Delay(1000);
            // This needs no StateHasChanged: the OnClick EventCallback re-renders this component
            // once the returned task completes, which hides the tooltip.
            tooltipsVisible = false;
        }
    }
}
