/*
 * Blazor component that shows one achievement and opens a dialog by setting a visibility flag,
 * with avatar sizes mapped from MudBlazor's Size value.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public partial class AchievementComponent : ComponentBase
{
    [Parameter]
    [EditorRequired]
    public required Achievement Achievement { get; set; }

    /// <summary>
    /// Escape closes the dialog, and no close button is drawn.
    /// </summary>
    private DialogOptions dialogOptions = new DialogOptions
    {
        CloseOnEscapeKey = true, MaxWidth = MaxWidth.False, Position = DialogPosition.Center, NoHeader = false,
        FullScreen = false,
        CloseButton = false,
    };

    private bool dialogVisible;

    private void OpenDialog() => dialogVisible = true;
    private void CloseDialog() => dialogVisible = false;

    /// <summary>
    /// Any size outside the three cases falls back to 40px, like Large; for example, Small gives
    /// "width: 28px; height: 28px; background-color: transparent".
    /// </summary>
    private string GetAvatarStyle(Size size)
    {
        string avatarSize = size switch
        {
            Size.Small => "28px",
            Size.Medium => "32px",
            Size.Large => "40px",
            _ => "40px"
        };
        return $"width: {avatarSize}; height: {avatarSize}; background-color: transparent";
    }
}
