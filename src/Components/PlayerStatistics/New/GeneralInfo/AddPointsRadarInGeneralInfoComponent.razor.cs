/*
 * Builds the data for a radar chart that compares one player's add-points game rate in each of
 * four roles with the global statistics for that role. On initialization the component first
 * resolves CSS variables into one series color and four label colors. It then turns each role's
 * rate into an interpolated percentile through RankingHelper and adds one entry per role. A role
 * is skipped when either the player's rate or its global statistics are null, so the list can hold
 * anywhere from zero to four entries.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo
{
    public partial class AddPointsRadarInGeneralInfoComponent
    {
        [Parameter]
        public GetIndividualPlayerFullRolesStatisticsQueryResult FullRolesStatistics { get; set; }

        [Parameter]
        public GlobalStatisticsDto GlobalStatistics { get; set; }

        [Inject]
        private ICssResolverService CssResolver { get; set; }

        /// <summary>
        /// Each entry uses the role name as both axis and category, and its value is the percentile
        /// from GetInterpolatedPercentile; the list is only filled in OnInitializedAsync.
        /// </summary>
        private readonly List<(string Axis, string Category, double Value)> statsForRadar = new();
        private string seriesColor;
        private string[] radarLabelColors;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The resolved variable is stored unchanged as the single series color.
            string allRolesCssColor = await CssResolver.ResolveVariable("--all-roles-primary-color");
            seriesColor = allRolesCssColor;
                
            string citizenCssColor = await CssResolver.ResolveVariable("--citizen-role-primary-color");
            string sheriffCssColor = await CssResolver.ResolveVariable("--sheriff-role-primary-color");
            // Unlike the other three roles, the mafia label reads a secondary text color variable
            // rather than a role primary color.
            string mafiaCssColor = await CssResolver.ResolveVariable("--mafia-color-text-secondary");
            string donCssColor = await CssResolver.ResolveVariable("--don-role-primary-color");

            // Colors are listed as citizen, sheriff, mafia, don, the same order in which the
            // entries are added below.
            radarLabelColors = new[]
            {
                citizenCssColor,
                sheriffCssColor,
                mafiaCssColor,
                donCssColor
            };

            // Emptying the list first means a repeated run does not append duplicate axes.
            statsForRadar.Clear();

            // The rate is a percentage, so dividing by 100 turns 35 into 0.35 before it goes with
            // the citizen global statistics to GetInterpolatedPercentile.
            if (FullRolesStatistics?.CitizenRoleStatistics.GamesWithAddPointsRate != null)
            {
                if (GlobalStatistics?.CitizenGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics != null)
                {
                    double value = RankingHelper.GetInterpolatedPercentile(
                    FullRolesStatistics.CitizenRoleStatistics.GamesWithAddPointsRate / 100,
                        GlobalStatistics.CitizenGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics);

                    statsForRadar.Add(("Мирный", "Мирный", value));
                }
            }

            // Same two null checks and conversion as for the citizen, using the sheriff
            // statistics.
            if (FullRolesStatistics?.SheriffRoleStatistics.GamesWithAddPointsRate != null)
            {
                if (GlobalStatistics?.SheriffGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics != null)
                {
                    double value = RankingHelper.GetInterpolatedPercentile(
                         FullRolesStatistics.SheriffRoleStatistics
                        .GamesWithAddPointsRate / 100,
                        GlobalStatistics.SheriffGlobalStatisticsDto
                        .GamesWithAddPointsRateGlobalStatistics);

                    statsForRadar.Add(("Шериф", "Шериф", value));
                }
            }

            // Same pattern for the mafia role.
            if (FullRolesStatistics?.MafiaRoleStatistics.GamesWithAddPointsRate != null)
            {
                if (GlobalStatistics?.MafiaGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics != null)
                {
                    double value = RankingHelper.GetInterpolatedPercentile(
                    FullRolesStatistics.MafiaRoleStatistics.GamesWithAddPointsRate / 100,
                        GlobalStatistics.MafiaGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics);

                    statsForRadar.Add(("Мафия", "Мафия", value));
                }
            }

            // The don entry, when present, is always added last.
            if (FullRolesStatistics?.DonRoleStatistics.GamesWithAddPointsRate != null)
            {
                if (GlobalStatistics?.DonGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics != null)
                {
                    double value = RankingHelper.GetInterpolatedPercentile(
                        FullRolesStatistics.DonRoleStatistics.GamesWithAddPointsRate / 100,
                        GlobalStatistics.DonGlobalStatisticsDto.GamesWithAddPointsRateGlobalStatistics);

                    statsForRadar.Add(("Дон", "Дон", value));
                }
            }
        }
    }
}
