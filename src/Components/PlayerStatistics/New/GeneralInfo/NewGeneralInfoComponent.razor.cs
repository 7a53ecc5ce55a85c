/*
 * Loads a player's general statistics: global statistics with percentile samples, three Elo ranks,
 * main Elo ratings, tournament statistics and role statistics. When the base component accepts URL
 * parameters, or the filter changes, ReloadAllData builds a filter from the inherited filter state
 * and starts seven queries concurrently under one trace scope. Each query writes its own field and
 * re-renders as soon as it finishes, so sections appear independently. A filter change first
 * clears every field, so old values are not shown while the reload runs.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.Extensions.Primitives;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo
{
    public partial class NewGeneralInfoComponent : BaseFilterableComponent
    {
        /// <summary>
        /// Each rank stays null until its query completes, and is reset to null by ClearData.
        /// </summary>
        private int? globalEloRank;
        private int? currentSeasonEloRank;
        private int? lastYearEloRank;

        private GlobalStatisticsDto GlobalStatistics { get; set; }
        private GetPlayerMainEloRatingsQueryResult playerMainEloRatingsQueryResult;
        private GetTournamentStatisticsForPlayerQueryResult tournamentsStatistics;
        private GetIndividualPlayerFullRolesStatisticsQueryResult fullRolesStatistics;
        /// <summary>
        /// Set to true for the whole of ReloadAllData and reset in its finally block, even when a
        /// query throws.
        /// </summary>
        private bool isFilterExecuting = false;

        /// <summary>
        /// Keyed first by a string and then by GlobalStatisticsTopEnum; filled from the global
        /// statistics result.
        /// </summary>
        private Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>>
            percentileRankRandomPlayers;

        protected override async Task<bool> HandleUrlParameters(Dictionary<string, StringValues> parameters)
        {
            // Data is reloaded only when the base reports the parameters as handled; otherwise
            // nothing is loaded and false is returned.
            if (await base.HandleUrlParameters(parameters))
            {
                await ReloadAllData();
                return true;
            }

            return false;
        }

        protected override Dictionary<string, string> CustomUrlParameters => new Dictionary<string, string>
        {
            { "tab", PlayerStatisticsTab.GeneralInfo.ToString() }
        };

        private async Task ReloadAllData()
        {
            isFilterExecuting = true;
            // The date, organization and online values are taken from this snapshot before any
            // await; PlayerId and the games statuses are read directly when the queries are built.
            var filter = BuildCurrentFilter();

            try
            {
                var uri = await GetCurrentUriForTracing();
                // The scope is disposed when the inner try ends, after every task has completed or
                // failed.
                using var traceScope = await outgoingTraceContextAccessor.BeginScope(
                    "PlayerGeneralInfo.Statistics",
                    uri,
                    CurrentUser?.Email);

                try
                {
                    // Both filtered queries take their statuses from GetEffectiveGamesStatuses
                    // rather than from the snapshot's GamesStatusFilter.
                    var rolesQuery = new GetIndividualPlayerFullRolesStatisticsQuery(
                        PlayerId,
                        filter.Online,
                        filter.OrganizationsFilter,
                        filter.DateFromFilter,
                        filter.DateToFilter,
                        GetEffectiveGamesStatuses());

                    var tournamentsQuery = new GetTournamentStatisticsForPlayerQuery(
                        PlayerId,
                        filter.Online,
                        filter.OrganizationsFilter,
                        filter.DateFromFilter,
                        filter.DateToFilter,
                        GetEffectiveGamesStatuses());

                    // Each LoadAndUpdate call starts while the list is built, so all seven loads
                    // run concurrently. Only the tournament and role queries receive the filter;
                    // the global and Elo queries depend on PlayerId at most.
                    var tasks = new List<Task>
                    {
                        LoadAndUpdate(() => GetGlobalStatisticsQueryHandler.Handle(new GetGlobalStatisticsQuery {}),
                            result =>
                            {
                                // The null-conditional operator means a null result clears both
                                // fields instead of throwing.
                                GlobalStatistics = result?.GlobalStatistics;
                                percentileRankRandomPlayers = result?.PercentileRankRandomPlayers;
                            }),
                        LoadAndUpdate(
                            () => GetPlayerRankInEloQueryHandler.Handle(new GetPlayerRankInEloQuery(PlayerId,
                                MafiaEloType.CommonAllYearsEloIncludingAllGames, null)),
                            result => globalEloRank = result),
                        LoadAndUpdate(
                            () => GetPlayerRankInEloQueryHandler.Handle(new GetPlayerRankInEloQuery(PlayerId,
                                MafiaEloType.CommonCurrentSeasonTotal, null)),
                            result => currentSeasonEloRank = result),
                        LoadAndUpdate(
                            () => GetPlayerRankInEloQueryHandler.Handle(new GetPlayerRankInEloQuery(PlayerId,
                                MafiaEloType.CommonLastCalendarYear, null)),
                            result => lastYearEloRank = result),
                        LoadAndUpdate(
                            () => GetPlayerMainEloRatingsQueryHandler.Handle(
                                new GetPlayerMainEloRatingsQuery(PlayerId)),
                            result => playerMainEloRatingsQueryResult = result),
                        LoadAndUpdate(
                            () => GetTournamentStatisticsForPlayerQueryHandler.Handle(tournamentsQuery),
                            result => tournamentsStatistics = result),
                        LoadAndUpdate(
                            () => GetIndividualPlayerFullRolesStatisticsQueryHandler.Handle(
                                rolesQuery,
                                _ => { }),
                            result => fullRolesStatistics = result)
                    };

                    // Waits for all loads. If any load throws, the exception surfaces here, while
                    // loads that succeeded have already applied their results.
                    await Task.WhenAll(tasks);
                }
                catch (Exception ex)
                {
                    // The error is recorded on the trace and then rethrown, so the caller still
                    // sees it; the outer finally still runs.
                    traceScope.MarkError(ex);
                    throw;
                }
            }
            finally
            {
                isFilterExecuting = false;
                // A final render reflects isFilterExecuting being false, whatever the outcome.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Runs the loader, passes its result to apply, then re-renders on the component's
        /// dispatcher. If the loader throws, apply is skipped and the field keeps its previous
        /// value, which is null after a filter change.
        /// </summary>
        private async Task LoadAndUpdate<TResult>(
            Func<Task<TResult>> loader,
            Action<TResult> apply)
        {
            var result = await loader();
            apply(result);
            await InvokeAsync(StateHasChanged);
        }

        private void ClearData()
        {
            tournamentsStatistics = null;
            fullRolesStatistics = null;
            GlobalStatistics = null;
            percentileRankRandomPlayers = null;
            globalEloRank = null;
            currentSeasonEloRank = null;
            lastYearEloRank = null;
            playerMainEloRatingsQueryResult = null;
        }

        protected override async Task OnFilterChanged((DateRange, bool?,
            IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>) filter)
        {
            // The base call runs first, before ReloadAllData reads the inherited filter
            // properties.
            await base.OnFilterChanged(filter);
            // Clearing and rendering before the reload shows empty sections instead of results
            // from the previous filter.
            ClearData();
            StateHasChanged();
            await ReloadAllData();
        }

        private GetPlayerStatisticsFilter BuildCurrentFilter()
        {
            // WithBestGameByRole is always false here.
            return new GetPlayerStatisticsFilter
            {
                PlayerId = PlayerId,
                OrganizationsFilter = OrganizationsFilter,
                DateFromFilter = DateFromFilter,
                DateToFilter = DateToFilter,
                Online = Online,
                WithBestGameByRole = false,
                GamesStatusFilter = GamesStatusFilter
            };
        }
    }
}
