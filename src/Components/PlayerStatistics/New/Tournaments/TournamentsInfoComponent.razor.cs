/*
 * Loads and shows a player's tournament statistics, Elo history and achievements, and reloads all
 * three when the filter changes or when the base class accepts the URL query parameters. Both
 * entry points call the base implementation first. They then set isFilterExecuting while
 * ReloadAllData runs. The three queries run one after another, and the statistics are rendered as
 * soon as they arrive.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Primitives;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Tournaments
{
    public partial class TournamentsInfoComponent : BaseFilterableComponent
    {
        [Inject]
        private IBrowserQueryHandler<SelectPlayerAchievementsQuery, PlayerAchievementsQueryResult> PlayerAchievementsQueryHandler { get; set; }
        [Inject]
        private IBrowserQueryHandler<GetPlayerEloHistoryQuery, List<EloRatingByTournamentDto>> GetPlayerEloHistoryQueryHandler { get; set; }
        [Inject]
        private IBrowserQueryHandler<GetTournamentStatisticsForPlayerQuery, GetTournamentStatisticsForPlayerQueryResult> GetTournamentStatisticsForPlayerQueryHandler { get; set; }

        /// <summary>
        /// True while ReloadAllData runs from either entry point, and reset only after all three
        /// queries finish.
        /// </summary>
        private bool isFilterExecuting;
        private List<EloRatingByTournamentDto> PlayerEloHistory { get; set; }
        private GetTournamentStatisticsForPlayerQueryResult TournamentsStatistics { get; set; }
        private PlayerAchievementsQueryResult Achievements { get; set; }

        /// <summary>
        /// Built anew on each read, with one entry whose value is the name of the TournamentsInfo
        /// member.
        /// </summary>
        protected override Dictionary<string, string> CustomUrlParameters
        {
            get
            {
                return new Dictionary<string, string>()
                {
                    { "tab", PlayerStatisticsTab.TournamentsInfo.ToString()}
                };
            }
        }

        protected override async Task OnFilterChanged((DateRange, bool?, IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>) filter)
        {
            await base.OnFilterChanged(filter);
            isFilterExecuting = true;

            await ReloadAllData();

            isFilterExecuting = false;
        }

        private async Task ReloadAllData()
        {
            // Cleared before the query so that statistics from an earlier filter are not kept if
            // the query fails.
            TournamentsStatistics = null;
            var tournamentsStatistics = await GetTournamentStatisticsForPlayerQueryHandler.Handle(
                new GetTournamentStatisticsForPlayerQuery(PlayerId, Online, OrganizationsFilter, DateFromFilter, DateToFilter, GetEffectiveGamesStatuses()), false);
            TournamentsStatistics = tournamentsStatistics;
            // Renders now, so the statistics appear without waiting for the Elo history and
            // achievements queries.
            StateHasChanged();

            // Unlike the other two queries, this one does not use the date, organization, online
            // or game status filters.
            var playerEloHistory = await GetPlayerEloHistoryQueryHandler.Handle(new GetPlayerEloHistoryQuery(PlayerId, MafiaEloType.All, null, 0, 200), false);
            PlayerEloHistory = playerEloHistory;

            var playerAchievementsResult = await PlayerAchievementsQueryHandler.Handle(new SelectPlayerAchievementsQuery(PlayerId, OrganizationsFilter, DateFromFilter, DateToFilter, Online, GetEffectiveGamesStatuses()), false);
            Achievements = playerAchievementsResult;
        }

        protected override async Task<bool> HandleUrlParameters(Dictionary<string, StringValues> queryParameters)
        {
            // Reloads and returns true only when the base handler returns true; otherwise nothing
            // is fetched.
            if (await base.HandleUrlParameters(queryParameters))
            {
                isFilterExecuting = true;

                await ReloadAllData();

                isFilterExecuting = false;
                return true;
            }
            return false;
        }
    }
}
