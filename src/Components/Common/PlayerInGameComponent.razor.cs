/*
 * Renders one player's seat in a game as an avatar wrapped in nested MudBlazor badges: a points
 * badge at the bottom, a role-icon badge, and, for sizes other than Small and Medium, an extra
 * slot-number badge. BuildRenderTree works out every display value once, then builds one of two
 * badge stacks depending on Size. Both stacks end in RenderAvatar, which passes those values to
 * PlayerAvatarComponent. Game and PlayerInGame are dereferenced without null checks, so both must
 * be set before rendering.
 */
using System.Linq;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.VideoArchive;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public class PlayerInGameComponent : ComponentBase
{
    [Parameter]
    public MafiaPlayerInGameDto PlayerInGame { get; set; } = null!;
    [Parameter]
    public MafiaGameDto Game { get; set; } = null!;
    [Parameter]
    public bool Highlight { get; set; }
    [Parameter]
    public bool RolesVisible { get; set; } = true;
    [Parameter]
    public Size Size { get; set; } = Size.Large;
    [Parameter]
    public bool ShowPlayerName { get; set; } = true;
    
    [Inject]
    private ICssResolverService CssResolverService { get; set; } = null!;

    /// <summary>
    /// Passed as Class to every badge and as TooltipClass to the avatar, so each wrapping layer
    /// gets the same sizing class.
    /// </summary>
    private const string FitToParentClass = "width-fit-to-parent ";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Finds the player's Elo entry in the game by PlayerId, taking the first match. If there
        // is no entry, eloBefore is null, the avatar gets no border color and the tooltip is just
        // the name.
        decimal? eloBefore = Game.EloRatings
            .FirstOrDefault(v => v.PlayerInfo.PlayerId == PlayerInGame.Player.PlayerId)?.EloBefore;
        string? eloColor = null;
        var tooltipText = PlayerInGame.Player.Name ?? "";
        if (eloBefore.HasValue)
        {
            var eloStatus = EloRatingByTournamentDto.GetEloStatus(eloBefore.Value);
            eloColor = CommonMafiaExtensions.GetColorByEloStatus(eloStatus);
            // F0 drops the decimals, so an EloBefore of 1523.6 appears in the tooltip as 1524.
            tooltipText += $" (Elo в игре: {eloBefore.Value:F0})";
        }

        var avatarClass = Highlight ? "yellow-glow-effect" : "";
        // The mt-n6 class is added only when the player name is shown.
        var pointsBadgeClass = ShowPlayerName ? "z-3 mt-n6" : "z-3";
        // If any of the three point values is null, the lifted addition makes the total null. For
        // example, 1.5 + 0.25 + (-0.5) gives "1.25", while a null LxPoints gives null content and
        // the color is chosen as if the total were 0.
        var totalPoints = PlayerInGame.AddPoints + PlayerInGame.LxPoints + PlayerInGame.NegativePoints;
        var totalPointsColor = GameVideoHelpers.GetColorByTotalAddPoints(totalPoints ?? 0);
        var totalPointsText = totalPoints?.ToString("F2");
        var roleColor = GameVideoHelpers.GetColorByRole(PlayerInGame.Role);
        var roleIcon = GameVideoHelpers.GetIconByRole(PlayerInGame.Role);

        // Small and Medium get a two-level stack without the slot badge. Every other Size,
        // including the default Large, falls through to the three-level stack below.
        if (Size == Size.Small || Size == Size.Medium)
        {
            // Each layout uses its own fixed range of sequence numbers, 0–19 here and 20–48 below.
            // This lets Blazor's diff tell the two structures apart when Size changes.
            builder.OpenComponent<MudBadge>(0);
            builder.AddComponentParameter(1, "Origin", Origin.BottomCenter);
            builder.AddComponentParameter(2, "Visible", RolesVisible);
            builder.AddComponentParameter(3, "Color", totalPointsColor);
            builder.AddComponentParameter(4, "Overlap", true);
            builder.AddComponentParameter(5, "Bordered", true);
            builder.AddComponentParameter(6, "Content", totalPointsText);
            // badge-small-text is appended only in this compact layout.
            builder.AddComponentParameter(7, "BadgeClass", pointsBadgeClass + " badge-small-text");
            builder.AddComponentParameter(8, "Class", FitToParentClass);
            // The child fragments are lambdas that capture the locals computed above. They run
            // when MudBadge renders its content, not during this method.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(roleBuilder =>
            {
                roleBuilder.OpenComponent<MudBadge>(10);
                roleBuilder.AddComponentParameter(11, "Origin", Origin.TopCenter);
                roleBuilder.AddComponentParameter(12, "Visible", RolesVisible);
                roleBuilder.AddComponentParameter(13, "Icon", roleIcon);
                roleBuilder.AddComponentParameter(14, "BadgeClass", "z-3");
                roleBuilder.AddComponentParameter(15, "Color", roleColor);
                roleBuilder.AddComponentParameter(16, "Overlap", true);
                roleBuilder.AddComponentParameter(17, "Bordered", true);
                roleBuilder.AddComponentParameter(18, "Class", FitToParentClass);
                roleBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(avatarBuilder =>
                    RenderAvatar(avatarBuilder, eloColor, tooltipText, avatarClass)));
                roleBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // Without this return, the large layout would also be appended to the same tree.
            return;
        }

        builder.OpenComponent<MudBadge>(20);
        builder.AddComponentParameter(21, "Origin", Origin.BottomCenter);
        builder.AddComponentParameter(22, "Visible", RolesVisible);
        builder.AddComponentParameter(23, "Color", totalPointsColor);
        builder.AddComponentParameter(24, "Overlap", true);
        builder.AddComponentParameter(25, "Bordered", true);
        builder.AddComponentParameter(26, "BadgeClass", pointsBadgeClass);
        builder.AddComponentParameter(27, "Class", FitToParentClass);
        builder.AddComponentParameter(28, "Content", totalPointsText);
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(slotBuilder =>
        {
            slotBuilder.OpenComponent<MudBadge>(30);
            // The slot badge sits at the top-left. The inner role badge sets no Origin, so it uses
            // MudBadge's default position, and the opposite mr-n2 and ml-n2 margins shift the two
            // badges.
            slotBuilder.AddComponentParameter(31, "Origin", Origin.TopLeft);
            slotBuilder.AddComponentParameter(32, "Visible", RolesVisible);
            slotBuilder.AddComponentParameter(33, "Color", roleColor);
            slotBuilder.AddComponentParameter(34, "Overlap", true);
            slotBuilder.AddComponentParameter(35, "Bordered", true);
            slotBuilder.AddComponentParameter(36, "BadgeClass", "z-3 mr-n2");
            slotBuilder.AddComponentParameter(37, "Class", FitToParentClass);
            slotBuilder.AddComponentParameter(38, "Content", (object)PlayerInGame.Slot);
            slotBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(roleBuilder =>
            {
                roleBuilder.OpenComponent<MudBadge>(40);
                roleBuilder.AddComponentParameter(41, "Visible", RolesVisible);
                roleBuilder.AddComponentParameter(42, "Icon", roleIcon);
                roleBuilder.AddComponentParameter(43, "Color", roleColor);
                roleBuilder.AddComponentParameter(44, "Overlap", true);
                roleBuilder.AddComponentParameter(45, "Bordered", true);
                roleBuilder.AddComponentParameter(46, "BadgeClass", "z-3 ml-n2");
                roleBuilder.AddComponentParameter(47, "Class", FitToParentClass);
                roleBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(avatarBuilder =>
                    RenderAvatar(avatarBuilder, eloColor, tooltipText, avatarClass)));
                roleBuilder.CloseComponent();
            }));
            slotBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers restart at 0 because this writes into the innermost child fragment's own
    /// builder. Parameters are set by name, so they must match PlayerAvatarComponent's parameter
    /// names, or rendering fails at runtime.
    /// </summary>
    private void RenderAvatar(RenderTreeBuilder builder, string? eloColor, string tooltipText, string avatarClass)
    {
        builder.OpenComponent<PlayerAvatarComponent>(0);
        builder.AddComponentParameter(1, "OpponentPlayer", PlayerInGame.Player);
        builder.AddComponentParameter(2, "ShowPlayerName", ShowPlayerName);
        builder.AddComponentParameter(3, "Size", Size);
        builder.AddComponentParameter(4, "BorderColor", eloColor);
        builder.AddComponentParameter(5, "TooltipText", tooltipText);
        builder.AddComponentParameter(6, "AvatarClass", avatarClass);
        builder.AddComponentParameter(7, "TooltipClass", FitToParentClass);
        builder.CloseComponent();
    }
}
