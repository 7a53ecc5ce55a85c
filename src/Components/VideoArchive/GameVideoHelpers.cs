/*
 * Maps game results, roles and add-point totals to MudBlazor colours, Material icons and Russian
 * labels for game cards. Each method is a stateless switch or comparison, so markup can call it
 * directly.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using MudBlazor;

namespace CalnoLix.WebUI.Components.VideoArchive;

/// <summary>
/// Badge colours, icons and texts for a game card: the red team (citizens, sheriff) is drawn in
/// red, the black team (mafia, don) in dark.
/// </summary>
public static class GameVideoHelpers
{
    public static Color GetColorByGameResult(MafiaGameResult result)
    {
        if (result == MafiaGameResult.MafiaWin)
            return Color.Dark;
        if (result == MafiaGameResult.None)
            return Color.Default;

        // Every result other than MafiaWin and None, including any other enum value, gets the
        // red-team colour.
        return Color.Error;
    }

    public static string GetTextByGameResult(MafiaGameResult result)
    {
        if (result == MafiaGameResult.MafiaWin)
            return "Победа мафии";
        if (result == MafiaGameResult.None)
            return "Нет результата";

        // Likewise, any result other than MafiaWin and None reads as the red team's win.
        return "Победа мирных";
    }

    /// <summary>
    /// Within each team the special role gets its own colour: Sheriff is Warning beside Citizen's
    /// Error, and Don is Secondary beside Mafia's Dark. Unknown roles are neutral.
    /// </summary>
    public static Color GetColorByRole(MafiaRolesEnum role) => role switch
    {
        MafiaRolesEnum.Citizen => Color.Error,
        MafiaRolesEnum.Sheriff => Color.Warning,
        MafiaRolesEnum.Mafia => Color.Dark,
        MafiaRolesEnum.Don => Color.Secondary,
        _ => Color.Default
    };

    public static string GetIconByRole(MafiaRolesEnum role) => role switch
    {
        MafiaRolesEnum.Citizen => Icons.Material.Filled.Person,
        MafiaRolesEnum.Sheriff => Icons.Material.Filled.LocalPolice,
        MafiaRolesEnum.Mafia => Icons.Material.Filled.TheaterComedy,
        MafiaRolesEnum.Don => Icons.Material.Filled.WorkspacePremium,
        _ => Icons.Material.Filled.QuestionMark
    };

    /// <summary>
    /// Positive totals are green, negative red, zero neutral.
    /// </summary>
    public static Color GetColorByTotalAddPoints(decimal totalPoints) => totalPoints switch
    {
        > 0 => Color.Success,
        < 0 => Color.Error,
        _ => Color.Default
    };

    /// <summary>
    /// The double is cast to decimal before the sign test. That cast throws OverflowException for
    /// NaN, infinities and values beyond decimal's range.
    /// </summary>
    public static Color GetColorByTotalAddPoints(double totalPoints) => GetColorByTotalAddPoints((decimal)totalPoints);

    public static Color GetColorForRolesVisible(bool rolesVisible) => rolesVisible ? Color.Primary : Color.Default;
}
