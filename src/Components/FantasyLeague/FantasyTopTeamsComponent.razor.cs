/*
 * Shows a fantasy league's teams as a paged, searchable list whose page, search text and team to
 * open are kept in the browser URL. LoadTeamsAsync resets all state, reads the URL, fetches the
 * league's approved players, artifacts and advisors into lookup dictionaries, then loads either
 * one page of all teams or only the current user's team. BuildTeamItems and
 * CreateTeamMemberDisplayItem turn team DTOs into display items using those lookups.
 * LoadTeamDetailsAsync later fetches per-member log records on demand and turns them into point
 * breakdowns through UpdateMemberStatistics. BuildRenderTree draws loading, error, processing,
 * empty or list states from the same shared fields.
 */
using Blazored.LocalStorage;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.FantasyLeague.Models;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using MudBlazor;
using System.Globalization;

namespace CalnoLix.WebUI.Components.FantasyLeague
{
    /// <summary>
    /// Drives the whole view from its own private caches, which are rebuilt on every full reload
    /// and then read by all the display builders.
    /// </summary>
    public class FantasyTopTeamsComponent : BaseViewComponent
    {
        /// <summary>
        /// Query-string keys written by BuildTargetUrl and read back by ApplyUrlStateFromQuery, so
        /// a reload or shared link restores page, search text and the team to open.
        /// </summary>
        private const string PageQueryKey = "page";
        private const string SearchQueryKey = "search";
        private const string TeamQueryKey = "teamId";

        /// <summary>
        /// Passed as the AdornmentIcon markup of the search text field.
        /// </summary>
        private const string SearchIconSvg = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        /// <summary>
        /// Log records per team member Id, newest first, filled lazily by LoadTeamDetailsAsync so
        /// each member is fetched at most once until the next full reload clears it.
        /// </summary>
        private readonly Dictionary<int, List<FantasyLeagueLogRecordDto>> logCache = new();
        /// <summary>
        /// Only active artifacts are stored, so every lookup here doubles as an "is active" test
        /// for artifacts on members and in log events.
        /// </summary>
        private readonly Dictionary<int, FantasyLeagueArtifactDto> artifactById = new();
        private readonly Dictionary<int, FantasyLeagueAdvisorDto> advisorById = new();
        private readonly Dictionary<int, FantasyLeagueApprovedPlayerDto> approvedPlayersByPlayerId = new();
        /// <summary>
        /// Region per player Id from one batched query; a player missing from the map gets a null
        /// EloRegion on the card.
        /// </summary>
        private readonly Dictionary<int, Regions?> playerRegions = new();
        /// <summary>
        /// Team Id from the URL waiting to be opened once the list has loaded;
        /// TryOpenTeamFromQueryAsync consumes it exactly once.
        /// </summary>
        private int? pendingTeamIdFromQuery;
        /// <summary>
        /// Remembers which league was last loaded so parameter updates for the same league do not
        /// trigger another full reload.
        /// </summary>
        private int? lastLoadedLeagueId;
        private int? currentUserTeamId;
        /// <summary>
        /// Drives PageCount; in the restricted branch it is only 0 or 1 because only the user's own
        /// team is loaded.
        /// </summary>
        private int totalTeamsCount;
        private string searchText;
        /// <summary>
        /// Guards SearchTeamAsync against overlapping runs and disables the search field and button
        /// while set.
        /// </summary>
        private bool isSearching;

        private List<FantasyLeagueApprovedPlayerDto> approvedPlayers = new();
        private List<FantasyLeagueArtifactDto> approvedArtifactsList = new();
        private List<FantasyLeagueAdvisorDto> approvedAdvisorsList = new();

        public List<TeamDisplayItem> TeamItems { get; private set; }

        /// <summary>
        /// Also sent with the search query, so the page number the server returns is computed with
        /// the same page size used for paging here.
        /// </summary>
        public int PageSize { get; } = 10;
        public int PageCount { get; private set; }
        private int currentPage = 1;
        public int CurrentPage => currentPage;

        public bool IsLoading { get; private set; }
        public string LoadError { get; private set; }


        /// <summary>
        /// Loading happens only for values above zero; zero or negative leaves the component
        /// without data.
        /// </summary>
        [Parameter]
        public required int LeagueId { get; set; }

        [Parameter]
        public bool? LeagueLocked { get; set; }

        [Parameter]
        public bool? LeagueProcessing { get; set; }

        [Parameter]
        public byte SlotsCount { get; set; } = 4;

        [Parameter]
        public decimal[] SlotMultipliers { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueTeamsQuery, List<FantasyLeagueUserTeamDto>> SelectLeagueTeamsQueryHandler { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueTeamsCountQuery, int> SelectLeagueTeamsCountQueryHandler { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueUserTeamQuery,
            FantasyLeagueUserTeamDto> SelectLeagueUserTeamQueryHandler
        { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueApprovedPlayersQuery, List<FantasyLeagueApprovedPlayerDto>>
            SelectLeagueApprovedPlayersQueryHandler
        { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueApprovedArtifactsQuery, List<FantasyLeagueArtifactDto>>
            SelectLeagueApprovedArtifactsQueryHandler
        { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueApprovedAdvisorsQuery, List<FantasyLeagueAdvisorDto>>
            SelectLeagueApprovedAdvisorsQueryHandler
        { get; set; }

        [Inject]
        public required IBrowserQueryHandler<GetPlayerEloRegionQuery, GetPlayerEloRegionQueryResult>
            GetPlayerEloRegionQueryHandler
        { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueLogRecordsQuery, List<FantasyLeagueLogRecordDto>>
            SelectLeagueLogRecordsQueryHandler
        { get; set; }
        [Inject]
        public required IBrowserQueryHandler<SearchLeagueTeamByNameQuery, SearchLeagueTeamByNameQueryResult>
            SearchLeagueTeamByNameQueryHandler
        { get; set; }

        [Inject]
        public required IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Reloads only when LeagueId is positive and differs from the last loaded league; changes
        /// to LeagueLocked, LeagueProcessing or other parameters alone do not reload the teams.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (LeagueId <= 0)
            {
                return;
            }

            if (lastLoadedLeagueId == LeagueId)
            {
                return;
            }

            // Set before the await so a second parameter pass for the same league during loading
            // returns early instead of starting a parallel load.
            lastLoadedLeagueId = LeagueId;

            await LoadTeamsAsync();
        }

        /// <summary>
        /// Public and also wired as the TeamDeleted callback, so deleting a team reruns this whole
        /// pipeline from a clean state.
        /// </summary>
        public async Task LoadTeamsAsync()
        {
            BeginLoad();
            // Must follow BeginLoad, which resets currentPage to 1 and clears the pending team Id;
            // reversing them would discard the URL's page and team.
            ApplyUrlStateFromQuery();

            if (LeagueId <= 0)
            {
                IsLoading = false;
                StateHasChanged();
                return;
            }

            try
            {
                var leagueId = LeagueId;

                // The three catalogue queries run one after another, and a null result becomes an
                // empty list so the caches below never see null collections.
                var players = await SelectLeagueApprovedPlayersQueryHandler.Handle(
                    new SelectLeagueApprovedPlayersQuery(leagueId)) ?? new List<FantasyLeagueApprovedPlayerDto>();
                var approvedArtifacts = await SelectLeagueApprovedArtifactsQueryHandler.Handle(
                    new SelectLeagueApprovedArtifactsQuery(leagueId)) ?? new List<FantasyLeagueArtifactDto>();
                var approvedAdvisors = await SelectLeagueApprovedAdvisorsQueryHandler.Handle(
                    new SelectLeagueApprovedAdvisorsQuery(leagueId)) ?? new List<FantasyLeagueAdvisorDto>();

                approvedPlayers = players;
                // Sorted lists keep only active entries; a missing SortOrder becomes int.MaxValue
                // so unsorted items go last, ties broken by name.
                approvedArtifactsList = approvedArtifacts
                    .Where(a => (a?.Active ?? false))
                    .OrderBy(a => a.SortOrder ?? int.MaxValue)
                    .ThenBy(a => a.ArtifactName)
                    .ToList();
                approvedAdvisorsList = approvedAdvisors
                    .Where(a => (a?.Active ?? false))
                    .OrderBy(a => a.SortOrder ?? int.MaxValue)
                    .ThenBy(a => a.AdvisorName)
                    .ToList();

                // Caches are built from the unfiltered lists because the artifact and advisor
                // initialisers apply their own Active filter.
                InitializeArtifactCache(approvedArtifacts);
                InitializeAdvisorCache(approvedAdvisors);
                InitializeApprovedPlayersCache(approvedPlayers);

                // Full mode: a locked league or an administrator sees every team, paged on the
                // server; everyone else sees only their own team.
                if (LeagueLocked == true || CurrentUser?.Role == UserRoles.Administrator)
                {
                    totalTeamsCount = await SelectLeagueTeamsCountQueryHandler.Handle(
                        new SelectLeagueTeamsCountQuery(leagueId));
                    // Runs before the page fetch so a page number taken from the URL is clamped
                    // first; for example 23 teams and ?page=9 gives PageCount 3, currentPage 3 and
                    // a skip of 20.
                    UpdatePagination();

                    await LoadCurrentPageTeamsAsync(leagueId);

                    // The user's own team Id is looked up by email even in full mode, where it
                    // does not change which teams are listed.
                    var userEmail = CurrentUser?.Email;
                    if (!string.IsNullOrWhiteSpace(userEmail))
                    {
                        var userTeam = await SelectLeagueUserTeamQueryHandler.Handle(
                            new SelectLeagueUserTeamQuery(leagueId, userEmail));
                        currentUserTeamId = userTeam?.Id;
                    }
                }
                else
                {
                    // Restricted mode: without an email nothing is fetched and the empty state is
                    // shown.
                    var userEmail = CurrentUser?.Email;
                    if (string.IsNullOrWhiteSpace(userEmail))
                    {
                        TeamItems = new List<TeamDisplayItem>();
                        totalTeamsCount = 0;
                        UpdatePagination();
                    }
                    else
                    {
                        var userTeam = await SelectLeagueUserTeamQueryHandler.Handle(
                            new SelectLeagueUserTeamQuery(leagueId, userEmail));
                        currentUserTeamId = userTeam?.Id;
                        // Capacity one because this branch shows at most the user's own team; a
                        // user with no team yields an empty list and a count of 0.
                        var teams = new List<FantasyLeagueUserTeamDto>(1);
                        if (userTeam != null)
                        {
                            teams.Add(userTeam);
                        }

                        await CachePlayerRegionsAsync(teams);
                        // Rank offset 0 makes the user's team rank 1 here, but ShouldShowTeamRank
                        // hides ranks in this mode.
                        TeamItems = BuildTeamItems(teams, rankOffset: 0);
                        totalTeamsCount = teams.Count;
                        UpdatePagination();
                    }
                }

                // Opening a team from the URL happens only after the list is built, and only if
                // the load did not throw.
                await TryOpenTeamFromQueryAsync();
            }
            catch (Exception ex)
            {
                // Any failure in the catalogue or team queries replaces the whole list with this
                // message; BuildRenderTree shows it instead of teams.
                LoadError = $"Не удалось загрузить команды: {ex.Message}";
            }
            finally
            {
                // Runs on success and failure so the spinner never stays up after an exception.
                IsLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Fetches one page with skip and take, caches the regions of every player on it, then
        /// builds display items whose ranks continue from skip.
        /// </summary>
        private async Task LoadCurrentPageTeamsAsync(int leagueId)
        {
            // currentPage is at least 1 on every path that sets it, so skip is never negative;
            // page 3 with PageSize 10 gives skip 20 and ranks 21 to 30.
            var skip = (currentPage - 1) * PageSize;
            var teams = await SelectLeagueTeamsQueryHandler.Handle(new SelectLeagueTeamsQuery(leagueId, skip, PageSize)) ?? new List<FantasyLeagueUserTeamDto>();
            await CachePlayerRegionsAsync(teams);
            TeamItems = BuildTeamItems(teams, skip);
        }

        /// <summary>
        /// Puts the component into a clean loading state and renders it right away so the spinner
        /// appears before the first await.
        /// </summary>
        private void BeginLoad()
        {
            IsLoading = true;
            LoadError = null;
            // Null rather than empty so stale teams from another league are never drawn while the
            // new load runs.
            TeamItems = null;
            logCache.Clear();
            artifactById.Clear();
            advisorById.Clear();
            approvedPlayersByPlayerId.Clear();
            playerRegions.Clear();

            currentPage = 1;
            pendingTeamIdFromQuery = null;
            currentUserTeamId = null;
            PageCount = 0;
            totalTeamsCount = 0;
            StateHasChanged();
        }

        /// <summary>
        /// True when the viewer may see only their own team: the league is not locked and the
        /// viewer is not an administrator.
        /// </summary>
        private bool ShouldShowRestrictedTeamsHint()
        {
            return LeagueLocked != true && CurrentUser?.Role != UserRoles.Administrator;
        }

        /// <summary>
        /// Ranks show in full mode; in restricted mode the loaded count is 0 or 1, so the second
        /// test does not hold there.
        /// </summary>
        private bool ShouldShowTeamRank()
        {
            return !ShouldShowRestrictedTeamsHint() || totalTeamsCount > 1;
        }

        /// <summary>
        /// Keeps only artifacts whose Active is true; a repeated Id overwrites the earlier entry,
        /// so the last one wins.
        /// </summary>
        private void InitializeArtifactCache(IEnumerable<FantasyLeagueArtifactDto> artifacts)
        {
            foreach (var artifact in artifacts.Where(a => a?.Active == true))
            {
                artifactById[artifact.Id] = artifact;
            }
        }

        /// <summary>
        /// Keyed by the player's PlayerId; members whose player is not in this map are dropped by
        /// BuildTeamMembers.
        /// </summary>
        private void InitializeApprovedPlayersCache(IEnumerable<FantasyLeagueApprovedPlayerDto> approvedPlayers)
        {
            foreach (var approvedPlayer in approvedPlayers)
            {
                approvedPlayersByPlayerId[approvedPlayer.PlayerInfo.PlayerId] = approvedPlayer;
            }
        }

        /// <summary>
        /// Same active-only rule as the artifact cache, keyed by advisor Id with the last duplicate
        /// winning.
        /// </summary>
        private void InitializeAdvisorCache(IEnumerable<FantasyLeagueAdvisorDto> advisors)
        {
            foreach (var advisor in advisors.Where(v => v.Active == true))
            {
                advisorById[advisor.Id] = advisor;
            }
        }

        /// <summary>
        /// Gathers distinct player Ids across all given teams so one batched query covers the whole
        /// page.
        /// </summary>
        private async Task CachePlayerRegionsAsync(IEnumerable<FantasyLeagueUserTeamDto> teams)
        {
            var playerIds = teams.SelectMany(team => team.Members)
                .Select(member => member.PlayerInfo.PlayerId)
                .Distinct()
                .ToArray();

            // An empty page or empty team skips the query entirely.
            if (playerIds.Length == 0)
            {
                return;
            }

            var result = await GetPlayerEloRegionQueryHandler.Handle(new GetPlayerEloRegionQuery(playerIds));
            // A null result or null map leaves the cache as it is; cards then get a null region.
            if (result?.PlayerEloRegions == null)
            {
                return;
            }

            foreach (var pair in result.PlayerEloRegions)
            {
                playerRegions[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Ranks follow the order the query returned the teams in, starting at rankOffset + 1 and
        /// rising by one per team.
        /// </summary>
        private List<TeamDisplayItem> BuildTeamItems(IEnumerable<FantasyLeagueUserTeamDto> teams, int rankOffset)
        {
            var teamsList = teams.ToList();

            var result = new List<TeamDisplayItem>();
            var rank = rankOffset + 1;

            foreach (var team in teamsList)
            {
                var members = BuildTeamMembers(team);
                // A null TotalPoints shows as zero until team details are loaded.
                var totalPoints = team.TotalPoints ?? 0m;
                var advisor = GetTeamAdvisor(team);

                result.Add(new TeamDisplayItem
                {
                    Team = team,
                    Members = members,
                    Rank = rank,
                    TotalPoints = totalPoints,
                    Advisor = advisor
                });
                rank++;
            }

            return result;
        }

        /// <summary>
        /// Returns null both when the team has no advisor and when its advisor is not among the
        /// cached active advisors.
        /// </summary>
        private FantasyLeagueAdvisorDto GetTeamAdvisor(FantasyLeagueUserTeamDto team)
        {
            var advisorId = team.Advisor?.ApprovedAdvisorId;
            if (advisorId == null)
            {
                return null;
            }

            return advisorById.TryGetValue(advisorId.Value, out var advisor) ? advisor : null;
        }

        /// <summary>
        /// Members are ordered by Slot; CreateTeamMemberDisplayItem returns null for players not in
        /// the approved cache and OfType drops those, so a team can show fewer members than it has.
        /// </summary>
        private List<TeamMemberDisplayItem> BuildTeamMembers(FantasyLeagueUserTeamDto team)
        {
            return team.Members
                .OrderBy(member => member.Slot)
                .Select(CreateTeamMemberDisplayItem)
                .OfType<TeamMemberDisplayItem>()
                .ToList();
        }

        /// <summary>
        /// Builds a card from the approved player's starting statistics rather than from the member
        /// DTO, plus the slot-based rank, the cached region and only the member's active artifacts.
        /// </summary>
        private TeamMemberDisplayItem CreateTeamMemberDisplayItem(FantasyLeagueUserTeamMemberDto member)
        {
            // A member whose player is not in the approved list yields null and is left out of the
            // display.
            if (!approvedPlayersByPlayerId.TryGetValue(member.PlayerInfo.PlayerId, out var approvedPlayer))
            {
                return null;
            }

            // Rank comes from the slot through FantasyLeagueSettings.ResolveRankBySlot, so moving
            // a member to another slot changes its displayed rank.
            var playerCard = new PlayerFantasyCard
            {
                PlayerInfo = approvedPlayer.PlayerInfo,
                Rank = FantasyLeagueSettings.ResolveRankBySlot(member.Slot),
                StartingElo = approvedPlayer.StartingElo,
                StartingEloPosition = approvedPlayer.StartingEloPosition,
                StartingWinRate = approvedPlayer.StartingWinRate,
                StartingTop3 = approvedPlayer.StartingTop3,
                StartingTop10 = approvedPlayer.StartingTop10,
                StartingTournamentsCountLast3Month = approvedPlayer.StartingTournamentsCountLast3Month,
                StartingEloTotal = approvedPlayer.StartingEloTotal,
                StartingEloTotalPosition = approvedPlayer.StartingEloTotalPosition,
                StartingTournamentsCountLast6Month = approvedPlayer.StartingTournamentsCountLast6Month,
                StartingTournamentsCountLast12Month = approvedPlayer.StartingTournamentsCountLast12Month,
                StartingWinRateRed = approvedPlayer.StartingWinRateRed,
                StartingWinRateBlack = approvedPlayer.StartingWinRateBlack,
                StartingFirstKilledRate = approvedPlayer.StartingFirstKilledRate,
                StartingAvgLx = approvedPlayer.StartingAvgLx,
                StartingGamesWithAddPointsRate = approvedPlayer.StartingGamesWithAddPointsRate,
                StartingGamesRedWithAddPointsRate = approvedPlayer.StartingGamesRedWithAddPointsRate,
                StartingGamesBlackWithAddPointsRate = approvedPlayer.StartingGamesBlackWithAddPointsRate,
                EloRegion = playerRegions.TryGetValue(member.PlayerInfo.PlayerId, out var region) ? region : null
            };

            // Artifact links whose ApprovedArtifactId is not in the active cache are filtered out
            // rather than shown as empty entries.
            var artifacts = member.Artifacts
                .Select(a => artifactById.TryGetValue(a.ApprovedArtifactId, out var artifact) ? artifact : null)
                .Where(a => a != null)
                .Select(a => a!)
                .ToList();

            // Only Points comes from the DTO; the breakdown fields start at zero and are filled
            // later by UpdateMemberStatistics when details are loaded.
            return new TeamMemberDisplayItem
            {
                Member = member,
                PlayerCard = playerCard,
                Artifacts = artifacts,
                Points = member.TotalPoints ?? 0m,
                PlacePoints = 0m,
                ArtifactPoints = 0m,
                AdvisorPoints = 0m,
                MaxGain = 0m,
                Tournaments = 0,
                Games = 0,
                ArtifactTriggers = 0,
                Logs = new List<PlayerTournamentLogItem>()
            };
        }

        /// <summary>
        /// Works only on a team present in the current TeamItems page, fetching logs for members
        /// not yet cached and then recomputing every member's statistics from the cache.
        /// </summary>
        public async Task LoadTeamDetailsAsync(int teamId)
        {
            if (TeamItems == null)
            {
                return;
            }

            var team = TeamItems.FirstOrDefault(t => t.Team.Id == teamId);
            if (team == null)
            {
                return;
            }

            // Only uncached members are requested; if all members are cached, no query runs and
            // statistics are rebuilt from the cache alone.
            var memberIds = team.Members.Select(m => m.Member.Id).ToList();
            var memberIdsToLoad = memberIds.Where(id => !logCache.ContainsKey(id)).ToList();
            if (memberIdsToLoad.Count > 0)
            {
                try
                {
                    var logs = await SelectLeagueLogRecordsQueryHandler.Handle(new SelectLeagueLogRecordsQuery(memberIdsToLoad.ToArray())) ?? new List<FantasyLeagueLogRecordDto>();
                    // Each member's records are sorted newest first by DateCalculated; a null date
                    // maps to DateTime.MinValue and so sorts last.
                    foreach (var group in logs.GroupBy(l => l.MemberId))
                    {
                        logCache[group.Key] = group
                            .OrderByDescending(l => l.DateCalculated ?? DateTime.MinValue)
                            .ToList();
                    }

                    // Members the query returned nothing for get an empty list so they are not
                    // requested again before the next full reload.
                    foreach (var id in memberIdsToLoad.Where(id => !logCache.ContainsKey(id)))
                    {
                        logCache[id] = new List<FantasyLeagueLogRecordDto>();
                    }
                }
                catch (Exception ex)
                {
                    // On failure nothing is cached, so the next call retries; the loop below still
                    // runs and members without cached logs get zeroed statistics.
                    Snackbar.Add($"Не удалось загрузить логи команды: {ex.Message}", Severity.Error);
                }
            }

            // Statistics are recomputed for every member, including previously cached ones, so
            // repeated calls give the same result.
            foreach (var member in team.Members)
            {
                var logs = logCache.TryGetValue(member.Member.Id, out var value) ? value : new List<FantasyLeagueLogRecordDto>();
                UpdateMemberStatistics(member, logs);
            }
        }

        /// <summary>
        /// Ignores non-positive Ids and otherwise navigates in-app to the team details route
        /// without a full page load.
        /// </summary>
        private Task OpenTeamDetailsAsync(int teamId)
        {
            if (teamId <= 0)
            {
                return Task.CompletedTask;
            }

            NavManager.NavigateTo(
                PageRoutes.BuildFantasyTeamDetailsUrl(LeagueId, teamId),
                forceLoad: false);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the current page, search text and optional team Id into the address bar without
        /// adding a history entry.
        /// </summary>
        private Task UpdateUrlStateAsync(int? teamId = null, bool replaceBrowserState = false)
        {
            var targetUrl = BuildTargetUrl(teamId);

            // This path goes through JS interop straight to the browser's history.replaceState
            // instead of through NavManager.
            if (replaceBrowserState)
            {
                return JsRuntime.InvokeVoidAsync("history.replaceState", null, string.Empty, targetUrl).AsTask();
            }

            // Skips navigation when the URL would not change, compared case-insensitively.
            if (string.Equals(NavManager.Uri, targetUrl, StringComparison.OrdinalIgnoreCase))
            {
                return Task.CompletedTask;
            }

            // replace: true overwrites the current history entry, so paging or searching does not
            // fill the back button history.
            NavManager.NavigateTo(targetUrl, forceLoad: false, replace: true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds the current URL's query, keeping unrelated keys and overwriting page, search
        /// and teamId; for example ?page=2&amp;teamId=7&amp;x=1 with searchText " abc " and no team
        /// gives ?page=2&amp;x=1&amp;search=abc, with page set to currentPage.
        /// </summary>
        private string BuildTargetUrl(int? teamId = null)
        {
            var currentUri = NavManager.ToAbsoluteUri(NavManager.Uri);
            // Keys are compared case-insensitively, so an incoming "Page" is replaced rather than
            // duplicated; a repeated key collapses into one comma-joined value.
            var query = QueryHelpers.ParseQuery(currentUri.Query)
                .ToDictionary(x => x.Key, x => x.Value.ToString(), StringComparer.OrdinalIgnoreCase);

            // Invariant culture keeps the number free of culture-specific formatting.
            query[PageQueryKey] = currentPage.ToString(CultureInfo.InvariantCulture);

            // Blank search text removes the key; otherwise it is stored trimmed.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                query.Remove(SearchQueryKey);
            }
            else
            {
                query[SearchQueryKey] = searchText.Trim();
            }

            // Only a positive team Id is written; null or non-positive removes any teamId already
            // in the URL.
            if (teamId.HasValue && teamId.Value > 0)
            {
                query[TeamQueryKey] = teamId.Value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                query.Remove(TeamQueryKey);
            }

            var queryParameters = query.Select(x => new KeyValuePair<string, string>(x.Key, x.Value)).ToArray();
            // GetLeftPart(UriPartial.Path) drops the old query and fragment, so the rebuilt query
            // fully replaces them.
            var targetUrl = currentUri.GetLeftPart(UriPartial.Path);
            if (queryParameters.Length > 0)
            {
                targetUrl = QueryHelpers.AddQueryString(targetUrl, queryParameters);
            }

            return targetUrl;
        }

        /// <summary>
        /// Turns a member's log records into totals, a place/artifact/advisor breakdown, trigger
        /// counts and per-tournament rows, then writes the totals back onto the member DTO.
        /// </summary>
        private void UpdateMemberStatistics(TeamMemberDisplayItem member, List<FantasyLeagueLogRecordDto> logs)
        {
            // With no logs, points fall back to the DTO total and the breakdown stays at zero.
            if (logs.Count == 0)
            {
                member.Points = member.Member.TotalPoints ?? 0m;
                member.PlacePoints = 0m;
                member.ArtifactPoints = 0m;
                member.AdvisorPoints = 0m;
                member.MaxGain = 0m;
                member.Tournaments = 0;
                member.Games = 0;
                member.ArtifactTriggers = 0;
                member.Logs = new List<PlayerTournamentLogItem>();
                return;
            }

            decimal totalPoints = 0;
            decimal placePoints = 0;
            decimal artifactPoints = 0;
            decimal advisorPoints = 0;
            // Starts at zero, so MaxGain is the largest single-log gain and stays 0 when every log
            // is zero or negative.
            decimal maxPoint = 0;
            int artifactTriggers = 0;
            int advisorTriggers = 0;

            // Tournaments counts distinct TournamentIds, so two records for the same tournament
            // count once while their games both add up.
            var tournaments = logs.Select(l => l.TournamentId).Distinct().Count();
            var games = 0;

            foreach (var log in logs)
            {
                // Total points sum log.Points, not the event points, so events that fall into none
                // of the branches below still count in the total but in no breakdown field.
                var points = log.Points;
                totalPoints += points;

                if (points > maxPoint)
                {
                    maxPoint = points;
                }

                games += log.Games;

                // A log without events still adds points, games and its tournament, but no
                // breakdown.
                if (log.Events == null || log.Events.Count == 0)
                {
                    continue;
                }

                foreach (var ev in log.Events)
                {
                    // Each event lands in exactly one bucket, checked in order: artifact, then
                    // advisor, then event type.
                    var eventPoints = ev.CalculatePoints();

                    if (ev.ApprovedArtifactId != null)
                    {
                        artifactPoints += eventPoints;
                        // Only active artifacts are cached, so an event tied to an inactive one
                        // finds nothing here; its points still count, but no triggers do.
                        if (artifactById.TryGetValue(ev.ApprovedArtifactId.Value, out var artifact) && artifact.Points > 0)
                        {
                            // Triggers are how many times the artifact's base points fit in the
                            // event's points, truncated toward zero: 15 / 5 gives 3, 7 / 5 gives
                            // 1.4 cast to 1.
                            artifactTriggers += (int)(eventPoints / artifact.Points);
                        }

                        continue;
                    }

                    // Advisor points and triggers follow the same pattern; for example 20 event
                    // points with an advisor worth 10 adds 2 triggers.
                    if (ev.ApprovedAdvisorId != null)
                    {
                        advisorPoints += eventPoints;
                        // Same lookup rule as for artifacts: an advisor ID that is not among the
                        // cached active advisors adds no triggers.
                        if (advisorById.TryGetValue(ev.ApprovedAdvisorId.Value, out var advisor) && advisor.Points > 0)
                        {
                            advisorTriggers += (int)(eventPoints / advisor.Points);
                        }

                        continue;
                    }

                    // Events tied to neither an artifact nor an advisor count as place points only
                    // when they carry an EventTypeId.
                    if (ev.EventTypeId != null)
                    {
                        placePoints += eventPoints;
                    }
                }
            }

            member.Points = totalPoints;
            member.PlacePoints = placePoints;
            member.ArtifactPoints = artifactPoints;
            member.AdvisorPoints = advisorPoints;
            member.MaxGain = maxPoint;
            member.Tournaments = tournaments;
            member.Games = games;
            member.ArtifactTriggers = artifactTriggers;
            member.AdvisorTriggers = advisorTriggers;
            member.Logs = BuildPlayerTournamentLogs(logs);
            // Writing back to the DTO replaces the member's stored total with the sum of the
            // loaded logs and keeps those records on it.
            member.Member.TotalPoints = totalPoints;
            member.Member.LogRecords = logs;
        }

        /// <summary>
        /// Builds display rows ordered newest first by TournamentDate, falling back to
        /// DateCalculated and then DateTime.MinValue.
        /// </summary>
        private List<PlayerTournamentLogItem> BuildPlayerTournamentLogs(IEnumerable<FantasyLeagueLogRecordDto> logs)
        {
            var logItems = new List<PlayerTournamentLogItem>();
            foreach (var log in logs.OrderByDescending(l => l.TournamentDate ?? l.DateCalculated ?? DateTime.MinValue))
            {
                var tablePoints = log.CalculateTablePoints();
                var artifactPoints = log.CalculateArtifactPoints();

                // Dates use dd.MM.yyyy and numbers use F2 in invariant culture, so 12.5 shows as
                // "12.50" regardless of the browser culture; a record with neither date shows an
                // empty date, and a blank tournament name falls back to a label with the
                // tournament Id.
                logItems.Add(new PlayerTournamentLogItem
                {
                    TournamentDate = (log.TournamentDate ?? log.DateCalculated)?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) ?? string.Empty,
                    TournamentName = string.IsNullOrWhiteSpace(log.TournamentName) ? $"Турнир #{log.TournamentId}" : log.TournamentName,
                    Participants = log.Participants ?? 0,
                    Place = log.Place ?? 0,
                    TablePoints = tablePoints.ToString("F2", CultureInfo.InvariantCulture),
                    ArtifactPoints = artifactPoints.ToString("F2", CultureInfo.InvariantCulture),
                    TotalPoints = log.Points.ToString("F2", CultureInfo.InvariantCulture),
                    Games = log.Games,
                    Events = log.Events?
                        .Select(v => new PlayerTournamentLogEventItem
                        {
                            IsArtifactEvent = v.ApprovedArtifactId != null,
                            IsAdvisorEvent = v.ApprovedAdvisorId != null,
                            EventName = v.EventName,
                            EventPoints = v.Points ?? 0m,
                            Notes = v.Notes
                        })
                        .ToList() ?? new List<PlayerTournamentLogEventItem>()
                });
            }

            return logItems;
        }

        /// <summary>
        /// TeamItems already holds only the current page because it is loaded with skip and take,
        /// so no slicing happens here; null or empty gives an empty array.
        /// </summary>
        private IReadOnlyList<TeamDisplayItem> GetCurrentPageTeamItems()
        {
            if (TeamItems == null || TeamItems.Count == 0)
            {
                return Array.Empty<TeamDisplayItem>();
            }

            return TeamItems;
        }

        /// <summary>
        /// Same formula as the skip in LoadCurrentPageTeamsAsync, so the Index given to each team
        /// item matches its position across all pages.
        /// </summary>
        private int GetCurrentPageIndexOffset()
        {
            return (currentPage - 1) * PageSize;
        }

        /// <summary>
        /// A count of zero or less resets to no pages and page 1; otherwise the page count is
        /// rounded up and the current page clamped to it.
        /// </summary>
        private void UpdatePagination()
        {
            if (totalTeamsCount <= 0)
            {
                PageCount = 0;
                currentPage = 1;
                return;
            }

            // Double division before Ceiling rounds partial pages up: 23 teams / 10 gives 2.3, so
            // 3 pages; exactly 20 gives 2.
            PageCount = (int)Math.Ceiling(totalTeamsCount / (double)PageSize);
            if (PageCount == 0) PageCount = 1;

            // Clamps only from above; the lower bound of 1 comes from the callers, which never set
            // a page below 1.
            if (currentPage > PageCount)
            {
                currentPage = PageCount;
            }
        }

        /// <summary>
        /// Ignored for invalid or unchanged pages and in restricted mode, where only the user's own
        /// team is listed and there are no other pages to load.
        /// </summary>
        private async Task OnPageChangedAsync(int page)
        {
            if (page < 1 || page == currentPage || LeagueId <= 0 || ShouldShowRestrictedTeamsHint())
            {
                return;
            }

            // The new page is set before loading because LoadCurrentPageTeamsAsync computes its
            // skip from currentPage.
            currentPage = page;
            IsLoading = true;
            StateHasChanged();

            try
            {
                await LoadCurrentPageTeamsAsync(LeagueId);
                // The URL is updated after the page data arrives, then any team Id still pending
                // from the URL is opened.
                await UpdateUrlStateAsync();
                await TryOpenTeamFromQueryAsync();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Не удалось загрузить страницу: {ex.Message}", Severity.Error);
            }
            finally
            {
                IsLoading = false;
                StateHasChanged();
            }
        }
        /// <summary>
        /// Asks the server which page and rank a team name falls on, moves to that page and reports
        /// the rank.
        /// </summary>
        private async Task SearchTeamAsync()
        {
            if (string.IsNullOrWhiteSpace(searchText) || LeagueId <= 0 || isSearching)
            {
                return;
            }

            // Set before the first await so a second click during the search returns at the guard
            // above.
            isSearching = true;
            searchText = searchText?.Trim();

            var normalizedSearchText = searchText;
            if (string.IsNullOrWhiteSpace(normalizedSearchText))
            {
                isSearching = false;
                return;
            }

            // The trimmed search text goes into the URL before the query runs, so it survives a
            // reload even if the search finds nothing.
            await UpdateUrlStateAsync();
            StateHasChanged();

            try
            {
                var searchQuery = new SearchLeagueTeamByNameQuery(LeagueId, normalizedSearchText, PageSize);
                var searchResult = await SearchLeagueTeamByNameQueryHandler.Handle(searchQuery);
                // A team counts as found only when both page and rank come back; otherwise a
                // warning is shown and the finally block still clears the flag.
                if (searchResult == null || !searchResult.TeamPage.HasValue || !searchResult.TeamRank.HasValue)
                {
                    Snackbar.Add($"Команда не найдена", Severity.Warning);
                    return;
                }

                // Going to another page goes through OnPageChangedAsync, which also updates the
                // URL; staying on the same page only refreshes the URL.
                if (searchResult.TeamPage.Value != currentPage)
                {
                    await OnPageChangedAsync(searchResult.TeamPage.Value);
                }
                else
                {
                    await UpdateUrlStateAsync();
                }

                Snackbar.Add($"Команда найдена на позиции #{searchResult.TeamRank}", Severity.Success);
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Ошибка поиска: {ex.Message}", Severity.Error);
            }
            finally
            {
                isSearching = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// The palette entries are CSS custom properties, so their actual colours come from the
        /// page's stylesheet.
        /// </summary>
        private ChartOptions pieChartOptions = new()
        {
            ChartPalette =
            [
                "var(--fantasy-legendary-color)",
                "var(--fantasy-epic-color)",
                "var(--fantasy-rare-color)",
                "var(--fantasy-common-color)"
            ],
            ShowLegend = true,
            ShowLabels = true,
            ShowLegendLabels = true
        };

        private ChartOptions playerVsArtifactChartOptions = new()
        {
            ChartPalette = ["#4CAF50", "#9C27B0"],
            ShowLegend = true,
            ShowLabels = true,
            ShowLegendLabels = true
        };

        /// <summary>
        /// Restores page, pending team and search text from the current URL; invalid or missing
        /// values fall back to page 1, no team and no search.
        /// </summary>
        private void ApplyUrlStateFromQuery()
        {
            var query = QueryHelpers.ParseQuery(NavManager.ToAbsoluteUri(NavManager.Uri).Query);
            // Any page number above the real page count is clamped later by UpdatePagination in
            // full mode.
            currentPage = TryGetPositiveQueryValue(query, PageQueryKey) ?? 1;
            pendingTeamIdFromQuery = TryGetPositiveQueryValue(query, TeamQueryKey);

            // A search key with only whitespace is treated as absent.
            if (query.TryGetValue(SearchQueryKey, out var searchValues))
            {
                var searchValue = searchValues.ToString().Trim();
                searchText = string.IsNullOrWhiteSpace(searchValue) ? null : searchValue;
            }
            else
            {
                searchText = null;
            }
        }

        /// <summary>
        /// Returns the value only when it parses as an integer above zero: "3" gives 3, while "0",
        /// "-2", "abc" or a repeated key joined as "2,3" give null.
        /// </summary>
        private int? TryGetPositiveQueryValue(Dictionary<string, Microsoft.Extensions.Primitives.StringValues> query, string key)
        {
            if (!query.TryGetValue(key, out var values))
            {
                return null;
            }

            if (!int.TryParse(values.ToString(), out var value) || value <= 0)
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Opens the team named in the URL at most once; the pending Id is cleared before
        /// navigating so later page changes do not open it again.
        /// </summary>
        private Task TryOpenTeamFromQueryAsync()
        {
            if (!pendingTeamIdFromQuery.HasValue)
            {
                return Task.CompletedTask;
            }

            var teamId = pendingTeamIdFromQuery.Value;
            pendingTeamIdFromQuery = null;

            NavManager.NavigateTo(
                PageRoutes.BuildFantasyTeamDetailsUrl(LeagueId, teamId),
                forceLoad: false);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Chooses one state in priority order: loading spinner, load error, processing notice for
        /// non-administrators, empty state, then the search bar, team list and pager. Sequence
        /// numbers are fixed literals so Blazor's diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While loading, nothing else is drawn, so stale teams or errors never show during a
            // reload.
            if (IsLoading)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddAttribute(1, "AlignItems", (AlignItems?)AlignItems.Center);
                builder.AddAttribute(2, "Justify", (Justify?)Justify.Center);
                builder.AddAttribute(3, "Spacing", 2);
                builder.AddAttribute(4, "Class", "fantasy-top-loading");
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudProgressCircular>(6);
                    content.AddAttribute(7, "Color", MudBlazor.Color.Primary);
                    content.AddAttribute(8, "Size", MudBlazor.Size.Large);
                    content.AddAttribute(9, "Indeterminate", true);
                    content.CloseComponent();
                    content.AddMarkupContent(10, "\n        ");
                    content.OpenComponent<MudText>(11);
                    content.AddAttribute(12, "Typo", Typo.subtitle1);
                    content.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(14, "Загружаем команды...")));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            if (!string.IsNullOrEmpty(LoadError))
            {
                builder.OpenComponent<MudAlert>(15);
                builder.AddAttribute(16, "Severity", Severity.Error);
                builder.AddAttribute(17, "Dense", true);
                builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, LoadError)));
                builder.CloseComponent();
                return;
            }

            // During league processing administrators still see the teams; everyone else sees only
            // the notice.
            if (LeagueProcessing == true && CurrentUser?.Role != UserRoles.Administrator)
            {
                builder.OpenComponent<MudStack>(20);
                builder.AddAttribute(21, "AlignItems", (AlignItems?)AlignItems.Center);
                builder.AddAttribute(22, "Justify", (Justify?)Justify.Center);
                builder.AddAttribute(23, "Spacing", 2);
                builder.AddAttribute(24, "Class", "fantasy-processing-indicator");
                builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudProgressCircular>(26);
                    content.AddAttribute(27, "Color", MudBlazor.Color.Warning);
                    content.AddAttribute(28, "Size", MudBlazor.Size.Large);
                    content.AddAttribute(29, "Indeterminate", true);
                    content.CloseComponent();
                    content.AddMarkupContent(30, "\n        ");
                    content.OpenComponent<MudText>(31);
                    content.AddAttribute(32, "Typo", Typo.subtitle1);
                    content.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(34, "Идёт расчёт лиги...")));
                    content.CloseComponent();
                    content.AddMarkupContent(35, "\n        ");
                    content.OpenComponent<MudText>(36);
                    content.AddAttribute(37, "Typo", Typo.caption);
                    content.AddAttribute(38, "Color", MudBlazor.Color.Secondary);
                    content.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(40, "Команды будут доступны после завершения расчёта")));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // The empty state has no search bar, so searching is available only when at least one
            // team is shown.
            if (TeamItems == null || TeamItems.Count == 0)
            {
                if (ShouldShowRestrictedTeamsHint())
                {
                    builder.OpenComponent<MudAlert>(41);
                    builder.AddAttribute(42, "Severity", Severity.Info);
                    builder.AddAttribute(43, "Dense", true);
                    builder.AddAttribute(44, "Class", "mb-3 fantasy-locked-preview-hint");
                    builder.AddAttribute(45, "ChildContent", (RenderFragment)(content =>
                        content.AddMarkupContent(46, "\n            Другие команды станут видимы после закрытия регистрации.\n        ")));
                    builder.CloseComponent();
                }

                builder.OpenComponent<MudText>(47);
                builder.AddAttribute(48, "Typo", Typo.subtitle1);
                builder.AddAttribute(49, "Align", Align.Center);
                builder.AddAttribute(50, "Class", "no-teams-text");
                builder.AddAttribute(51, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(52, "Команды не найдены.")));
                builder.CloseComponent();
                return;
            }

            // Index starts at the page offset, so the first team on page 3 gets Index 20.
            var pageTeams = GetCurrentPageTeamItems();
            var index = GetCurrentPageIndexOffset();
            var showRestrictedHint = ShouldShowRestrictedTeamsHint();
            var showRank = ShouldShowTeamRank();

            builder.OpenComponent<MudStack>(53);
            builder.AddAttribute(54, "Row", true);
            builder.AddAttribute(55, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(56, "Spacing", 2);
            builder.AddAttribute(57, "Class", "fantasy-search-container mb-3");
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudTextField<string>>(59);
                content.AddAttribute(60, "Placeholder", "Поиск по названию команды");
                content.AddAttribute(61, "Variant", Variant.Outlined);
                content.AddAttribute(62, "Adornment", Adornment.End);
                // The icon is given as SVG path markup rather than an icon name.
                content.AddAttribute(63, "AdornmentIcon", SearchIconSvg);
                // Immediate with a 300 ms debounce pushes typed text into searchText while typing,
                // so the button's Disabled state updates without leaving the field.
                content.AddAttribute(64, "Immediate", true);
                content.AddAttribute(65, "DebounceInterval", 300d);
                content.AddAttribute(66, "Margin", Margin.Dense);
                content.AddAttribute(67, "Disabled", isSearching);
                content.AddAttribute(68, "Class", "fantasy-search-input");
                content.AddAttribute(69, "Value", searchText);
                // Only stores the text; the search itself runs on the button click.
                content.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<string>(this, value => searchText = value));
                content.CloseComponent();
                content.AddMarkupContent(71, "\n        ");
                content.OpenComponent<MudButton>(72);
                content.AddAttribute(73, "Variant", Variant.Filled);
                content.AddAttribute(74, "Size", MudBlazor.Size.Small);
                content.AddAttribute(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchTeamAsync));
                // Disabled while a search runs or when the box is blank, matching the guard at the
                // start of SearchTeamAsync.
                content.AddAttribute(76, "Disabled", isSearching || string.IsNullOrWhiteSpace(searchText));
                content.AddAttribute(77, "Class", "fantasy-search-button");
                content.AddAttribute(78, "ChildContent", (RenderFragment)(buttonContent =>
                {
                    if (isSearching)
                    {
                        buttonContent.OpenComponent<MudProgressCircular>(79);
                        buttonContent.AddAttribute(80, "Size", MudBlazor.Size.Small);
                        buttonContent.AddAttribute(81, "Indeterminate", true);
                        buttonContent.AddAttribute(82, "Class", "mr-2");
                        buttonContent.CloseComponent();
                    }

                    buttonContent.AddMarkupContent(83, "            Найти\n        ");
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            if (showRestrictedHint)
            {
                builder.OpenComponent<MudAlert>(84);
                builder.AddAttribute(85, "Severity", Severity.Info);
                builder.AddAttribute(86, "Dense", true);
                builder.AddAttribute(87, "Class", "mb-3 fantasy-locked-preview-hint");
                builder.AddAttribute(88, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(89, "\n            Другие команды станут доступны после закрытия регистрации.\n        ")));
                builder.CloseComponent();
            }

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "teams-columns");
            // All teams in the loop share sequence numbers 93 to 98, which Blazor supports for
            // loops; their order follows TeamItems.
            foreach (var teamItem in pageTeams)
            {
                builder.OpenComponent<FantasyTeamItemComponent>(93);
                builder.AddAttribute(94, "Team", teamItem);
                builder.AddAttribute(95, "Index", index);
                builder.AddAttribute(96, "ShowRank", showRank);
                builder.AddAttribute(97, "OpenDetailsRequested", EventCallback.Factory.Create<int>(this, OpenTeamDetailsAsync));
                // A deleted team triggers a full reload, which resets to page 1 unless the URL
                // names another page.
                builder.AddAttribute(98, "TeamDeleted", EventCallback.Factory.Create(this, LoadTeamsAsync));
                builder.CloseComponent();
                index++;
            }
            builder.CloseElement();

            // The pager appears only with more than one page, so it never shows in restricted
            // mode, where PageCount is at most 1.
            if (PageCount > 1)
            {
                builder.OpenComponent<MudStack>(99);
                builder.AddAttribute(100, "AlignItems", (AlignItems?)AlignItems.Center);
                builder.AddAttribute(101, "Justify", (Justify?)Justify.Center);
                builder.AddAttribute(102, "Direction", "Direction.Column");
                builder.AddAttribute(103, "Class", "fantasy-pagination-container");
                builder.AddAttribute(104, "Spacing", 1);
                builder.AddAttribute(105, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(106);
                    content.AddAttribute(107, "Typo", Typo.subtitle2);
                    content.AddAttribute(108, "Class", "fantasy-pagination-label");
                    content.AddAttribute(109, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(110, "Страница ");
                        text.AddContent(111, CurrentPage);
                        text.AddMarkupContent(112, " из ");
                        text.AddContent(113, PageCount);
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(114, "\n            ");
                    content.OpenComponent<MudPagination>(115);
                    content.AddAttribute(116, "Class", "fantasy-pagination");
                    content.AddAttribute(117, "Count", PageCount);
                    content.AddAttribute(118, "Selected", CurrentPage);
                    // Page clicks go to OnPageChangedAsync, which loads that page from the server
                    // and updates the URL.
                    content.AddAttribute(119, "SelectedChanged", EventCallback.Factory.Create<int>(this, OnPageChangedAsync));
                    content.AddAttribute(120, "ShowFirstButton", true);
                    content.AddAttribute(121, "ShowLastButton", true);
                    content.AddAttribute(122, "Size", MudBlazor.Size.Medium);
                    content.AddAttribute(123, "Variant", Variant.Filled);
                    content.AddAttribute(124, "Color", MudBlazor.Color.Primary);
                    content.AddAttribute(125, "BoundaryCount", 1);
                    content.AddAttribute(126, "MiddleCount", 3);
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}
