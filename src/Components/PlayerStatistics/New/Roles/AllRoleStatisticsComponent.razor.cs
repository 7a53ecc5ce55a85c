/*
 * Extends the shared role-statistics component, which handles the all-roles statistics type, by
 * resolving a series color from a CSS variable during initialization.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

public partial class AllRoleStatisticsComponent : BaseRoleStatisticsComponent<AllRolesGlobalStatisticsDto>
{
    /// <summary>
    /// Null until initialization finishes resolving the variable.
    /// </summary>
    private string? seriesColor;

    [Inject] private ICssResolverService CssResolver { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        // Runs only after the base initialization has completed.
        seriesColor = await CssResolver.ResolveVariable("--all-roles-primary-color");
    }
}
