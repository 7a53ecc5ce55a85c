/*
 * Renders one role's statistics row for a player. The row holds a progress icon driven by the win
 * rate, a column with the role name, win rate and win/loss count, a spacer, and a column with the
 * add-points game rate and its win/loss split. BuildRenderTree builds the outer row and hands each
 * column to a private render method as a RenderFragment, so those methods run only when the nested
 * MudStack renders its child content. Every displayed number is read from RoleStatistics at render
 * time, and nothing is kept between renders.
 */
using System.Globalization;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public class SpecificRoleStatComponent : ComponentBase
{
    /// <summary>
    /// Supplies every number shown; the component reads WinRate, Wins, GamesCount and the three
    /// add-points rates from it.
    /// </summary>
    [Parameter]
    public required Models.DTOs.PlayerStatistics.IndividualPlayerRoleStatisticsDto RoleStatistics { get; set; }

    [Parameter]
    public required string Icon { get; set; }

    [Parameter]
    public required string IconColor { get; set; }

    [Parameter]
    public required string RoleName { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per source position and continue across the helper methods (12–36
    /// in RenderWinStatistics, 44–67 in RenderAddPointsStatistics), which is why they jump from 11
    /// to 37 and from 43 to 44 here. When editing, keep each number constant and unique within its
    /// fragment, because the renderer's diff matches frames by these numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<RoleProgressIcon>(3);
            row.AddComponentParameter(4, "Icon", Icon);
            row.AddComponentParameter(5, "IconColor", IconColor);
            // WinRate is used twice: here as the icon's progress value, and in RenderWinStatistics
            // as the formatted percentage text.
            row.AddComponentParameter(6, "ProgressValue", RoleStatistics.WinRate);
            row.CloseComponent();
            row.AddMarkupContent(7, "\n    ");

            row.OpenComponent<MudStack>(8);
            row.AddComponentParameter(9, "Spacing", 0);
            row.AddComponentParameter(10, "Class", "mt-n2");
            // The method group becomes a RenderFragment delegate, so RenderWinStatistics writes
            // into the inner stack's builder, not the outer one.
            row.AddAttribute(11, "ChildContent", (RenderFragment)RenderWinStatistics);
            row.CloseComponent();
            row.AddMarkupContent(37, "\n    ");

            // The spacer takes up the free width and pushes the add-points column to the far right
            // of the row.
            row.OpenComponent<MudSpacer>(38);
            row.CloseComponent();
            row.AddMarkupContent(39, "\n    ");

            row.OpenComponent<MudStack>(40);
            row.AddComponentParameter(41, "Spacing", 0);
            row.AddComponentParameter(42, "Class", "mt-n2 ml-n2");
            row.AddAttribute(43, "ChildContent", (RenderFragment)RenderAddPointsStatistics);
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderWinStatistics(RenderTreeBuilder stack)
    {
        stack.OpenComponent<MudText>(12);
        stack.AddComponentParameter(13, "Typo", Typo.subtitle1);
        stack.AddComponentParameter(14, "Class", "mafia-text-secondary");
        stack.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, RoleName)));
        stack.CloseComponent();
        stack.AddMarkupContent(17, "\n        ");

        stack.OpenComponent<MudText>(18);
        stack.AddComponentParameter(19, "Typo", Typo.h6);
        stack.AddComponentParameter(20, "Class", "mafia-text-accent mt-n2 mb-n2 text-truncate");
        stack.AddAttribute(21, "ChildContent", (RenderFragment)(text =>
        {
            text.AddMarkupContent(22, "\n            WR ");
            // Invariant culture keeps a period as the decimal separator whatever the user's
            // culture, and F1 gives one decimal, so 56.44 shows as "WR 56.4%".
            text.AddContent(23, RoleStatistics.WinRate.ToString("F1", CultureInfo.InvariantCulture));
            text.AddMarkupContent(24, "%\n        ");
        }));
        stack.CloseComponent();
        stack.AddMarkupContent(25, "\n        ");

        stack.OpenComponent<MudTooltip>(26);
        stack.AddComponentParameter(27, "Text", "Побед - Поражений");
        stack.AddAttribute(28, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudText>(29);
            tooltip.AddComponentParameter(30, "Typo", Typo.body2);
            tooltip.AddComponentParameter(31, "Class", "mafia-text-secondary text-truncate");
            tooltip.AddAttribute(32, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(33, RoleStatistics.Wins);
                text.AddContent(34, " W - ");
                // Losses are derived as games minus wins, so 10 games with 6 wins renders "6 W - 4
                // L". Any game not counted as a win is shown as a loss.
                text.AddContent(35, RoleStatistics.GamesCount - RoleStatistics.Wins);
                text.AddMarkupContent(36, " L\n            ");
            }));
            tooltip.CloseComponent();
        }));
        stack.CloseComponent();
    }

    private void RenderAddPointsStatistics(RenderTreeBuilder stack)
    {
        stack.OpenComponent<MudText>(44);
        stack.AddComponentParameter(45, "Typo", Typo.subtitle1);
        stack.AddComponentParameter(46, "Class", "mafia-text-secondary text-truncate");
        stack.AddAttribute(47, "ChildContent", (RenderFragment)(text =>
            text.AddMarkupContent(48, "\n            Игр с допом\n        ")));
        stack.CloseComponent();
        stack.AddMarkupContent(49, "\n        ");

        stack.OpenComponent<MudText>(50);
        stack.AddComponentParameter(51, "Typo", Typo.h6);
        stack.AddComponentParameter(52, "Class", "mafia-text-primary mt-n2 mb-n2");
        stack.AddAttribute(53, "ChildContent", (RenderFragment)(text =>
        {
            // Uses the same one-decimal invariant formatting as the win rate, so 33.33 shows as
            // "33.3%".
            text.AddContent(54, RoleStatistics.GamesWithAddPointsRate.ToString("F1", CultureInfo.InvariantCulture));
            text.AddMarkupContent(55, "%\n        ");
        }));
        stack.CloseComponent();
        stack.AddMarkupContent(56, "\n        ");

        stack.OpenComponent<MudTooltip>(57);
        stack.AddComponentParameter(58, "Text", "Игр с допом при победе / Игр с допом при поражении");
        stack.AddAttribute(59, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudText>(60);
            tooltip.AddComponentParameter(61, "Typo", Typo.button);
            tooltip.AddComponentParameter(62, "Class", "mafia-text-secondary text-truncate");
            tooltip.AddAttribute(63, "ChildContent", (RenderFragment)(text =>
            {
                // Shows the win-side and loss-side add-points rates side by side, so 40 and 25
                // render as "40.0% / 25.0%".
                text.AddContent(64, RoleStatistics.GamesWithAddPointsWinRate.ToString("F1", CultureInfo.InvariantCulture));
                text.AddContent(65, "% / ");
                text.AddContent(66, RoleStatistics.GamesWithAddPointsLostRate.ToString("F1", CultureInfo.InvariantCulture));
                text.AddContent(67, "%");
            }));
            tooltip.CloseComponent();
        }));
        stack.CloseComponent();
    }
}
