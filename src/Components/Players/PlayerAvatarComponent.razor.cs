/*
 * Renders a player's avatar inside a tooltip placed below it, with the player's name and an
 * optional extra label stacked underneath. BuildRenderTree first works out the link target, the
 * inline styles and the premium border classes from the parameters and the player data. It then
 * nests tooltip, stack, link, avatar and image-or-icon render fragments, which capture those
 * values. Nothing is rendered while the player parameter is null.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace CalnoLix.WebUI.Components.Players;

public class PlayerAvatarComponent : BaseViewComponent
{
    /// <summary>
    /// Supplies the id, name, avatar URL and premium border variant used in rendering; when it is
    /// null the component renders nothing.
    /// </summary>
    [Parameter] public MafiaPlayerInfoDto OpponentPlayer { get; set; }
    [Parameter] public Size Size { get; set; }
    [Parameter] public string TooltipText { get; set; }

    /// <summary>
    /// A link pattern in which every "&lt;0&gt;" is replaced by the player id; when it is null, the
    /// general statistics route for the player is used instead.
    /// </summary>
    [Parameter] public string ClickUrlTemplate { get; set; }

    /// <summary>
    /// When set, the link URL is cleared so a click runs this callback instead of navigating.
    /// </summary>
    [Parameter] public Action OnClick { get; set; }

    [Parameter] public string Label { get; set; }

    [Parameter] public string LabelColor { get; set; }

    [Parameter] public MudBlazor.Typo LabelTypo { get; set; } = Typo.button;

    [Parameter] public string BorderColor { get; set; } = null;

    /// <summary>
    /// When set, this replaces the premium border classes on the avatar and forces the filled
    /// avatar variant.
    /// </summary>
    [Parameter] public string AvatarClass { get; set; } = null;

    [Parameter] public string TooltipClass { get; set; } = null;

    [Parameter] public bool ShowPlayerName { get; set; } = true;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (OpponentPlayer != null)
        {
            // For example, the template "/players/<0>/games" with player id 42 gives
            // "/players/42/games".
            var linkUrl = ClickUrlTemplate is null ? PageRoutes.BuildPlayerGeneralStatisticsUrl(OpponentPlayer.PlayerId.ToString()) : ClickUrlTemplate.Replace("<0>", OpponentPlayer.PlayerId.ToString());

            if (OnClick is not null)
            {
                // A null Href keeps the link from navigating, so the click is handled only by the
                // callback.
                linkUrl = null;
            }

            var avatarStyle = string.Empty;
            // The border style is added only when a color is given; otherwise the avatar style
            // stays an empty string.
            if (BorderColor is not null)
            {
                avatarStyle += $"border-color: {BorderColor}; border-width: medium;";
            }

            var label = OpponentPlayer.Name;
            // The label is kept on one line and clipped to the width. A LabelColor of "red"
            // appends "color:red;", while a null or empty one adds nothing.
            var labelStyle = $"white-space:nowrap;overflow:hidden;width:100%;{(string.IsNullOrEmpty(LabelColor) ? "" : $"color:{LabelColor};")}";

            //Add premium avatar border
            int? borderVariant = OpponentPlayer?.PremiumAvatarBorderVariant is not null
                ? (int?)OpponentPlayer.PremiumAvatarBorderVariant
                : null;

            // A null variant compares as false against 0, so null, zero or negative values give no
            // premium classes. Variant 3 gives "premium-border-3" and the wrapper class
            // "premium-avatar-border premium-border-3".
            var premiumAvatarClass = borderVariant > 0 ? $"premium-border-{borderVariant}" : null;
            var premiumAvatarWrapperClass = borderVariant > 0 ? $"premium-avatar-border {premiumAvatarClass}" : null;

            // The avatar is filled whenever a premium border or a custom class styles it;
            // otherwise it is outlined.
            var avatarVariant = borderVariant > 0 || !string.IsNullOrEmpty(AvatarClass)
               ? Variant.Filled
               : Variant.Outlined;

            // Sequence numbers stay fixed for each source position so the renderer can match
            // frames between renders, and each conditional branch keeps its own numbers.
            __builder.OpenComponent<MudTooltip>(0);
            __builder.AddComponentParameter(1, "Text", TooltipText);
            __builder.AddComponentParameter(2, "Placement", Placement.Bottom);
            __builder.AddComponentParameter(3, "RootClass", TooltipClass);
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(tooltipContent =>
            {
                tooltipContent.OpenComponent<MudStack>(5);
                tooltipContent.AddComponentParameter(6, "Class", "d-flex flex-wrap flex-shrink-1 align-content-center");
                tooltipContent.AddComponentParameter(7, "Spacing", 0);
                tooltipContent.AddComponentParameter(8, "Style", "width:100%;");
                tooltipContent.AddAttribute(9, "ChildContent", (RenderFragment)(stackContent =>
                {
                    stackContent.OpenComponent<MudLink>(10);
                    stackContent.AddComponentParameter(11, "Href", linkUrl);
                    stackContent.AddComponentParameter(12, "Target", "_blank");
                    stackContent.AddComponentParameter(13, "Class", "align-self-center");
                    // OnClick is wrapped as a mouse event callback bound to this component.
                    stackContent.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                    stackContent.AddComponentParameter(15, "Style", "display: flex; align-items: center;");
                    stackContent.AddAttribute(16, "ChildContent", (RenderFragment)(linkContent =>
                    {
                        linkContent.OpenComponent<MudAvatar>(17);
                        linkContent.AddComponentParameter(18, "Size", Size);
                        linkContent.AddComponentParameter(19, "Variant", avatarVariant);
                        linkContent.AddComponentParameter(20, "Style", avatarStyle);
                        // A custom AvatarClass takes precedence over the premium wrapper classes.
                        linkContent.AddComponentParameter(21, "Class", AvatarClass ?? premiumAvatarWrapperClass);
                        linkContent.AddAttribute(22, "ChildContent", (RenderFragment)(avatarContent =>
                        {
                            // A player with an avatar URL gets a lazily loaded image; otherwise a
                            // fallback icon is drawn from inline SVG path markup.
                            if (!string.IsNullOrEmpty(OpponentPlayer.AvatarUrl))
                            {
                                avatarContent.OpenComponent<MudImage>(23);
                                avatarContent.AddComponentParameter(24, "Src", OpponentPlayer.AvatarUrl);
                                avatarContent.AddComponentParameter(25, "UserAttributes", new Dictionary<string, object> { { "loading", "lazy" } });
                                avatarContent.AddComponentParameter(26, "Class", "z-1");
                                avatarContent.CloseComponent();
                            }
                            else
                            {
                                avatarContent.OpenComponent<MudIcon>(27);
                                avatarContent.AddComponentParameter(28, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>");
                                avatarContent.AddComponentParameter(29, "Class", "h-100 z-1");
                                avatarContent.CloseComponent();
                            }
                        }));
                        linkContent.CloseComponent();
                    }));
                    stackContent.CloseComponent();

                    // The player's name, captured earlier as label, is shown unless ShowPlayerName
                    // is false.
                    if (ShowPlayerName)
                    {
                        stackContent.OpenComponent<MudText>(30);
                        stackContent.AddComponentParameter(31, "Typo", LabelTypo);
                        stackContent.AddComponentParameter(32, "Style", labelStyle);
                        stackContent.AddComponentParameter(33, "Align", MudBlazor.Align.Center);
                        stackContent.AddAttribute(34, "ChildContent", (RenderFragment)(textContent => textContent.AddContent(35, label)));
                        stackContent.CloseComponent();
                    }
                    // A non-empty Label adds a second line that uses the same typography and style
                    // as the name.
                    if (!string.IsNullOrEmpty(Label))
                    {
                        stackContent.OpenComponent<MudText>(36);
                        stackContent.AddComponentParameter(37, "Typo", LabelTypo);
                        stackContent.AddComponentParameter(38, "Style", labelStyle);
                        stackContent.AddComponentParameter(39, "Align", MudBlazor.Align.Center);
                        stackContent.AddAttribute(40, "ChildContent", (RenderFragment)(textContent => textContent.AddContent(41, Label)));
                        stackContent.CloseComponent();
                    }
                }));
                tooltipContent.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
