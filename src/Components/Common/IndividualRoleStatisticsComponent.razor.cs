/*
 * Backs a Blazor component that shows one player's role statistics, optionally beside a second set
 * for comparison, and links them to a game search filtered by role and outcome. Statistics must be
 * set before a search URL is built, because the role filter is read from it.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class IndividualRoleStatisticsComponent : BaseViewComponent
{
    /// <summary>
    /// Role filter used when the statistics are not tied to a single role.
    /// </summary>
    public static MafiaRolesEnum[] AllRoles = [MafiaRolesEnum.Citizen, MafiaRolesEnum.Sheriff, MafiaRolesEnum.Mafia, MafiaRolesEnum.Don];

    [Parameter]
    public IndividualPlayerRoleStatisticsDto Statistics { get; set; }

    [Parameter]
    public IndividualPlayerRoleStatisticsDto? StatisticsToCompare { get; set; }

    [Parameter]
    public string SearchPlayerGamesUrlPrefix { get; set; } = null!;

    [Parameter]
    public GlobalStatisticsDto? GlobalStatistics { get; set; }
    
    [Parameter]
    public int? CountSheriffAndCitizen { get; set; }
    [Parameter]
    public int? CountSheriffAndCitizenToCompare { get; set; }

    public string BuildSearchGamesUrl(AddPointsFilterEnum? addPointsFilterEnum, double addPoints = 0, bool? win = null, bool? lx = null, bool? sheriffKilled = null)
    {
        // A null Role means the figures span every role, so the search covers all four; otherwise
        // it is narrowed to that one role.
        var roles = Statistics.Role is null
            ? AllRoles
            : [Statistics.Role.Value];

        // A null prefix becomes an empty string, and the roles are spread into a new collection
        // for the route builder.
        var url = PageRoutes.BuildSearchGamesUrl(SearchPlayerGamesUrlPrefix ?? "", addPointsFilterEnum, [.. roles], addPoints, win, lx, sheriffKilled);

        return url;
    }

    #region Dialogs

    private async Task OpenLxDialog()
    {
        // The dialog receives the same Statistics object under its own Statistics parameter name.
        DialogParameters parameters = new()
        {
            { nameof(LxStatisticsDialog.Statistics), Statistics }
        };

        await DialogService.ShowAsync<LxStatisticsDialog>("Статистика по ЛХ", parameters);
    }

    #endregion
}
