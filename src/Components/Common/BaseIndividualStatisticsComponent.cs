/*
 * Base for components that show one player's statistics, optionally next to a second player's. The
 * selected role is kept both as a nullable role and as an index from 0 to 4, and the two are
 * mapped both ways. The parent sets SelectedRole, which updates the index and re-renders. The
 * component's own UI sets SelectedRoleIndex, which reports the role to the parent through
 * RoleChanged. Global statistics are loaded once during initialization through the injected query
 * handler.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common;

public class BaseIndividualStatisticsComponent : BaseViewComponent
{
    /// <summary>
    /// 0 stands for no role filter. 1 to 4 map to Civilian, Sheriff, Mafia and Don in that order.
    /// </summary>
    private int selectedRoleIndex;
    private MafiaRolesEnum? selectedRole;

    [Parameter]
    public required IndividualPlayerStatisticsDto PlayerStatistics { get; set; }

    [Parameter]
    public IndividualPlayerStatisticsDto? PlayerStatisticsToCompare { get; set; }

    [Parameter]
    public string? SearchPlayerGamesUrlPrefix { get; set; }

    [Parameter]
    public Action<MafiaRolesEnum?>? RoleChanged { get; set; }

    [Parameter]
    public MafiaRolesEnum? SelectedRole
    {
        get => selectedRole;
        // Writes the backing index field directly rather than the SelectedRoleIndex property, so a
        // value pushed in by the parent is not echoed back through RoleChanged.
        set
        {
            selectedRole = value;

            // A role outside the four listed cases leaves the index at its previous value.
            switch(selectedRole)
            {
                case null:
                    selectedRoleIndex = 0;
                    break;
                case MafiaRolesEnum.Civilian:
                    selectedRoleIndex = 1;
                    break;
                case MafiaRolesEnum.Sheriff:
                    selectedRoleIndex = 2;
                    break;
                case MafiaRolesEnum.Mafia:
                    selectedRoleIndex = 3;
                    break;
                case MafiaRolesEnum.Don:
                    selectedRoleIndex = 4;
                    break;

            }

            StateHasChanged();
        }
    }
    /// <summary>
    /// Not a parameter. It stays null until OnInitializedAsync finishes, and also stays null if the
    /// handler returns a null result.
    /// </summary>
    public GlobalStatisticsDto? GlobalStatistics { get; set; }
    [Inject]
    private IBrowserQueryHandler<GetGlobalStatisticsQuery, GetGlobalStatisticsQueryResult> GlobalStatisticsQueryHandler { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var res = await GlobalStatisticsQueryHandler.Handle(new GetGlobalStatisticsQuery());
        GlobalStatistics = res?.GlobalStatistics;
        await base.OnInitializedAsync();
    }

    protected int SelectedRoleIndex
    {
        get => selectedRoleIndex;
        // Does not change selectedRole. The role field changes only if a RoleChanged handler
        // assigns SelectedRole back. An index outside 0 to 4 is stored but raises no callback.
        set
        {
            selectedRoleIndex = value;

            switch (selectedRoleIndex)
            {
                case 0:
                    RoleChanged?.Invoke(null);
                    break;
                case 1:
                    RoleChanged?.Invoke(MafiaRolesEnum.Civilian);
                    break;
                case 2:
                    RoleChanged?.Invoke(MafiaRolesEnum.Sheriff);
                    break;
                case 3:
                    RoleChanged?.Invoke(MafiaRolesEnum.Mafia);
                    break;
                case 4:
                    RoleChanged?.Invoke(MafiaRolesEnum.Don);
                    break;
            }
        }
    }
}
