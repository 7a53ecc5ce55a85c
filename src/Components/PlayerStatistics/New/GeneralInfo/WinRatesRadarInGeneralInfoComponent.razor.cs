/*
 * Blazor component code that places a player's per-role win rates on a radar chart as percentiles
 * against global statistics. On initialization it resolves CSS custom properties into one series
 * color and four role label colors. On every parameter update it rebuilds the radar data from the
 * two parameters. Roles are always handled in a fixed order: citizen, sheriff, mafia, don.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public partial class WinRatesRadarInGeneralInfoComponent
{
    /// <summary>
    /// Radar points rebuilt on each parameter set. It holds at most one entry per role, and fewer
    /// when a role lacks player or global data.
    /// </summary>
    private readonly List<(string RankingToDisplay, string Color, double Value)> statsForRadar = [];

    private string? seriesColor;
    /// <summary>
    /// Label colors in citizen, sheriff, mafia, don order, filled once during initialization.
    /// </summary>
    private string[]? radarLabelColors;

    [Inject]
    private ICssResolverService CssResolver { get; set; } = default!;

    [Parameter]
    public GetIndividualPlayerFullRolesStatisticsQueryResult? FullRolesStatistics { get; set; }

    [Parameter]
    public GlobalStatisticsDto? GlobalStatistics { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Each color lookup is awaited before the next starts, so the CSS lookups run one after
        // another.
        seriesColor = await CssResolver.ResolveVariable("--all-roles-primary-color");

        var citizenRoleColor = await CssResolver.ResolveVariable("--citizen-role-primary-color");
        var sheriffRoleColor = await CssResolver.ResolveVariable("--sheriff-role-primary-color");
        var mafiaRoleColor = await CssResolver.ResolveVariable("--mafia-color-text-secondary");
        var donRoleColor = await CssResolver.ResolveVariable("--don-role-primary-color");

        radarLabelColors = [
            citizenRoleColor,
            sheriffRoleColor,
            mafiaRoleColor,
            donRoleColor
        ];
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Cleared so a repeated parameter update cannot append the same roles twice.
        statsForRadar.Clear();

        // The role is added only when both the player's win rate and the role's global
        // distribution exist; otherwise it is skipped. The percent is scaled to a fraction first,
        // so a win rate of 55 becomes 0.55 before the percentile lookup.
        if (FullRolesStatistics?.CitizenRoleStatistics.WinRate is not null && GlobalStatistics?.CitizenGlobalStatisticsDto.WinRateGlobalStatistics is not null)
        {
            var newValue = RankingHelper.GetInterpolatedPercentile(
                FullRolesStatistics.CitizenRoleStatistics.WinRate / 100d,
                GlobalStatistics.CitizenGlobalStatisticsDto.WinRateGlobalStatistics);

            // The same role name fills both the display label and the Color slot of the tuple.
            statsForRadar.Add(("Мирный", "Мирный", newValue));
        }

        if (FullRolesStatistics?.SheriffRoleStatistics.WinRate is not null && GlobalStatistics?.SheriffGlobalStatisticsDto.WinRateGlobalStatistics is not null)
        {
            var newValue = RankingHelper.GetInterpolatedPercentile(
                FullRolesStatistics.SheriffRoleStatistics.WinRate / 100d,
                GlobalStatistics.SheriffGlobalStatisticsDto.WinRateGlobalStatistics);

            statsForRadar.Add(("Шериф", "Шериф", newValue));
        }

        if (FullRolesStatistics?.MafiaRoleStatistics.WinRate is not null && GlobalStatistics?.MafiaGlobalStatisticsDto.WinRateGlobalStatistics is not null)
        {
            var newValue = RankingHelper.GetInterpolatedPercentile(
                FullRolesStatistics.MafiaRoleStatistics.WinRate / 100d,
                GlobalStatistics.MafiaGlobalStatisticsDto.WinRateGlobalStatistics);

            statsForRadar.Add(("Мафия", "Мафия", newValue));
        }

        // The don entry, when present, is always appended last.
        if (FullRolesStatistics?.DonRoleStatistics.WinRate is not null && GlobalStatistics?.DonGlobalStatisticsDto.WinRateGlobalStatistics is not null)
        {
            var newValue = RankingHelper.GetInterpolatedPercentile(
                FullRolesStatistics.DonRoleStatistics.WinRate / 100d,
                GlobalStatistics.DonGlobalStatisticsDto.WinRateGlobalStatistics);

            statsForRadar.Add(("Дон", "Дон", newValue));
        }
    }
}
