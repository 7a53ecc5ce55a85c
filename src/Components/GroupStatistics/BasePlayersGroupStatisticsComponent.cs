/*
 * Drives a page that compares statistics for a chosen group of players, with filters kept in the
 * page URL. On init it reads the filters from the URL, turns player ids into player infos, then
 * loads the group statistics for the current role tab and the best-pairs result. Each filter
 * change rebuilds the query from component state and navigates to the matching URL. Each role tab
 * keeps its own list, which is fetched only while empty. Statistics need at least three players
 * and a logged-in user. A paid request stores the serialized query, and deleting a request clears
 * the server caches built from that query.
 */
using System.Net.Http.Json;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.PaidRequests;
using CalnoLix.WebUI.Components.PlayerStatistics.New;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;

using Microsoft.AspNetCore.Components;

using MudBlazor;

namespace CalnoLix.WebUI.Components.GroupStatistics
{
    public class BasePlayersGroupStatisticsComponent : BaseViewComponent
    {
        public IEnumerable<MafiaOrganizations> LastOrganizationsFilter;
        /// <summary>
        /// Null selects the all-roles tab (index 0). This value is copied into RoleFilter whenever
        /// CurrentQuery is built.
        /// </summary>
        protected MafiaRolesEnum? CurrentRoleTab = null;
        /// <summary>
        /// PlayerStatisticsUrlTemplate reads this field directly rather than the OnlineFilter
        /// property.
        /// </summary>
        private bool? onlineFilter;
        /// <summary>
        /// OnAfterRenderAsync wires this only when it is non-null, but CreatePaidRequest calls it
        /// without checking.
        /// </summary>
        protected PaidRequestsListComponent PaidRequestsListComponent;

        [Inject]
        private IBrowserQueryHandler<TournamentGetParticipantsQuery, TournamentGetParticipantsQueryResult> TournamentGetParticipantsQueryHandler { get; set; }

        [Inject]
        private IBrowserQueryHandler<SelectPlayerInfosByIdsQuery, SelectPlayerInfosByIdsQueryResult> PlayerInfosByIdsQueryHandler { get; set; }

        [Inject]
        private IBrowserQueryHandler<SelectPlayersGroupSpecificRoleStatisticsQuery, SelectPlayersGroupSpecificRoleStatisticsQueryResult> PlayersGroupSpecificRoleStatisticsQueryHandler { get; set; }


        /// <summary>
        /// True while a request is running and also once any role list holds data.
        /// </summary>
        protected bool Locked => DataLoaded || Loading;

        protected bool DataLoaded => AllRolesStatistics?.Any() == true || CitizenRolesStatistics?.Any() == true || SheriffRolesStatistics?.Any() == true || MafiaRolesStatistics?.Any() == true || DonRolesStatistics?.Any() == true;

        /// <summary>
        /// This is the inverse of the index-to-role mapping in OnTabChanged, so the two must change
        /// together.
        /// </summary>
        protected int ActiveTabIndex => CurrentRoleTab switch
        {
            MafiaRolesEnum.Citizen => 1,
            MafiaRolesEnum.Sheriff => 2,
            MafiaRolesEnum.Mafia => 3,
            MafiaRolesEnum.Don => 4,
            _ => 0
        };

        public DateRange? FilterRange { get; set; }

        public bool? OnlineFilter
        {
            get => onlineFilter;
            set => onlineFilter = value;
        }

        public IEnumerable<MafiaOrganizations> OrganizationsFilter { get; set; }

        /// <summary>
        /// The add and load methods replace this list with a deduplicated copy, so the instance
        /// changes after they run.
        /// </summary>
        public List<MafiaPlayerInfoDto> PlayersToCompare { get; set; } = new();
        public string Name { get; set; }
        public int? TournamentIdToLoadParticipants { get; set; }

        /// <summary>
        /// Each role list works as a cache for its tab: RefreshGroupStatistics appends into it and
        /// skips the fetch while it is non-empty.
        /// </summary>
        protected List<IndividualPlayerRoleStatisticsDto>? AllRolesStatistics { get; set; } = new();

        protected List<IndividualPlayerRoleStatisticsDto>? CitizenRolesStatistics { get; set; } = new();

        protected List<IndividualPlayerRoleStatisticsDto>? SheriffRolesStatistics { get; set; } = new();

        protected List<IndividualPlayerRoleStatisticsDto>? MafiaRolesStatistics { get; set; } = new();

        protected List<IndividualPlayerRoleStatisticsDto>? DonRolesStatistics { get; set; } = new();

        public MafiaTournamentPromoBestPairsDto? MafiaTournamentPromoBestPairs { get; set; }

        public bool Loading { get; set; }

        public bool PlayerLoading { get; set; }

        protected DateTime? LastUpdated { get; set; }

        /// <summary>
        /// A new query is built on every access. FilterRange and OrganizationsFilter must already
        /// be set, as OnInitializedAsync or ClearFilters leave them; if FilterRange is null,
        /// reading it throws.
        /// </summary>
        private SelectPlayersGroupSpecificRoleStatisticsQuery CurrentQuery => new SelectPlayersGroupSpecificRoleStatisticsQuery
        {
            Name = Name,
            Online = OnlineFilter,
            OrganizationsFilter = OrganizationsFilter.ToArray(),
            DateFromFilter = FilterRange!.Start,
            DateToFilter = FilterRange!.End,
            Players = PlayersToCompare.Select(x => x.PlayerId).ToList(),
            RoleFilter = CurrentRoleTab,
        };

        /// <summary>
        /// Only players with a CurrentElo are kept. A missing name falls back to the player id as
        /// text, and a missing EloAfter falls back to 1000.
        /// </summary>
        protected List<(string PlayerName, decimal CurrentRating)> AllCurrentEloRatings
        {
            get
            {
                return AllRolesStatistics
                    ?.Where(v => v.Elo is { CurrentElo: not null })
                    .Select(v => (v.Player.Name ?? v.Player.PlayerId.ToString(), v.Elo?.CurrentElo?.EloAfter ?? 1000))
                    .ToList() ?? new List<(string PlayerName, decimal CurrentRating)>();
            }
        }

        /// <summary>
        /// Date and online parts are left out when null. For example, organizations X and Y, a
        /// start date only and Online true give
        /// games?OrganizationsFilter=X,Y&amp;DateFromFilter=yyyy-MM-dd&amp;Online=True, because a
        /// bool prints as True.
        /// </summary>
        public string SearchPlayerGamesUrlPrefix => $"{NavManager.BaseUri}games" +
            $"?OrganizationsFilter={string.Join(',', OrganizationsFilter)}" +
            $"{(FilterRange!.Start is null ? string.Empty : $"&DateFromFilter={FilterRange!.Start:yyyy-MM-dd}")}" +
            $"{(FilterRange!.End is null ? string.Empty : $"&DateToFilter={FilterRange!.End:yyyy-MM-dd}")}"
            + $"{(OnlineFilter is null ? string.Empty : $"&Online={OnlineFilter.Value}")}";

        /// <summary>
        /// Passes the fixed text "&lt;0&gt;" as the first argument together with the page's current
        /// organization, date and online filters and the role-statistics tab.
        /// </summary>
        protected string PlayerStatisticsUrlTemplate => PageRoutes.BuildPlayerGeneralStatisticsUrl(
            "<0>",
            OrganizationsFilter,
            FilterRange!.Start,
            FilterRange!.End,
            onlineFilter,
            PlayerStatisticsTab.RoleStatistics);

        /// <summary>
        /// A null tournament clears TournamentIdToLoadParticipants and returns without any other
        /// change. PlayerLoading is reset in finally, even if the participants call throws.
        /// </summary>
        public async Task LoadTournamentParticipantsToFilter(MafiaTournamentDto tournament)
        {
            TournamentIdToLoadParticipants = tournament?.Id;

            if (TournamentIdToLoadParticipants is null)
            {
                return;
            }

            PlayerLoading = true;

            try
            {
                var result = await TournamentGetParticipantsQueryHandler.Handle(new TournamentGetParticipantsQuery(TournamentIdToLoadParticipants.Value));

                PlayersToCompare.AddRange(result);
                // Deduplication is by Name, keeping the first entry, so players already in the
                // list win. For example, an existing A with id 1 plus loaded A with id 7 and B
                // gives A with id 1, then B.
                PlayersToCompare = PlayersToCompare.GroupBy(x => x.Name).Select(g => g.First()).ToList();

                RefreshUrlContent(CurrentQuery);

                StateHasChanged();
            }
            finally
            {
                PlayerLoading = false;
            }
        }

        /// <summary>
        /// Uses the same Name-based deduplication as the tournament loader, so a player whose name
        /// is already listed is dropped.
        /// </summary>
        public void AddPlayerToFilter(MafiaPlayerInfoDto playerInfo = null)
        {
            if (playerInfo is null)
            {
                return;
            }

            PlayersToCompare.Add(playerInfo);
            PlayersToCompare = PlayersToCompare.GroupBy(x => x.Name).Select(g => g.First()).ToList();
            RefreshUrlContent(CurrentQuery);
            StateHasChanged();
        }

        /// <summary>
        /// A null argument clears every player without updating the URL or re-rendering. Otherwise
        /// the player is removed by PlayerId, not by Name.
        /// </summary>
        public void RemovePlayerFromFilter(MafiaPlayerInfoDto playerInfo = null)
        {
            if (playerInfo is null)
            {
                PlayersToCompare.Clear();
                return;
            }

            PlayersToCompare = PlayersToCompare.Where(x => x.PlayerId != playerInfo.PlayerId).ToList();

            RefreshUrlContent(CurrentQuery);

            StateHasChanged();
        }

        /// <summary>
        /// Loading stays true for the whole setup, so Locked holds until both statistics calls
        /// finish or one throws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Loading = true;

            try
            {
                await base.OnInitializedAsync();

                var query = UrlParametersInitializer.InitUrlParams(NavManager.Uri);
                Name = query.Name;
                OnlineFilter = query.Online;
                // An empty organizations filter in the URL means all organizations.
                OrganizationsFilter = !query.OrganizationsFilter.Any()
                    ? ConstantSQLs.AllOrganizationsList
                    : query.OrganizationsFilter;
                // With no start date in the URL, the range starts three years back. The end stays
                // open (null) unless the URL gives one.
                FilterRange = new DateRange
                {
                    Start = query.DateFromFilter ?? DateTime.Now.AddYears(-3),
                    End = query.DateToFilter
                };
                CurrentRoleTab = query.RoleFilter;

                if (query.Players.Any())
                {
                    SelectPlayerInfosByIdsQuery playersGroupInfoQuery = new SelectPlayerInfosByIdsQuery(query.Players.ToArray());
                    // A null result leaves an empty player list, so the statistics calls below
                    // return early with the under-three-players message.
                    var playersGroupInfo = await PlayerInfosByIdsQueryHandler.Handle(playersGroupInfoQuery, false);
                    PlayersToCompare = playersGroupInfo?.PlayerInfos ?? new List<MafiaPlayerInfoDto>();
                }

                // The order matters: RefreshPairsStatistics sets RoleFilter to null on this same
                // query object, so calling it first would load the all-roles list instead of the
                // tab named in the URL.
                await RefreshGroupStatistics(query);
                await RefreshPairsStatistics(query);
            }
            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Loads and wires the paid requests only on the first render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (CurrentUser?.Email is not null
                && PaidRequestsListComponent is not null)
                {
                    await PaidRequestsListComponent.SelectAllPaidRequestsByCurrentUser(CurrentUser.Email);
                    // Deleting a request clears the cached group statistics for every role filter
                    // (null, Citizen, Sheriff, Mafia, Don). It clears the best-pairs cache only
                    // for the null role, because RefreshPairsStatistics always posts with
                    // RoleFilter null.
                    PaidRequestsListComponent.OnRequestDeleted = async (PaidRequestModelDto paidRequest) =>
                    {
                        var queryToClear = SelectPlayersGroupSpecificRoleStatisticsQuery.Deserialize(paidRequest.RequestFilter);

                        queryToClear.RoleFilter = null;
                        await ResetCache("players_get_group_statistics_by_role_filter", queryToClear, showSnackbar: false);
                        await ResetCache("tournaments_get_best_pairs_promo_for_private_rating", queryToClear, showSnackbar: false);

                        queryToClear.RoleFilter = MafiaRolesEnum.Citizen;
                        await ResetCache("players_get_group_statistics_by_role_filter", queryToClear, showSnackbar: false);

                        queryToClear.RoleFilter = MafiaRolesEnum.Sheriff;
                        await ResetCache("players_get_group_statistics_by_role_filter", queryToClear, showSnackbar: false);

                        queryToClear.RoleFilter = MafiaRolesEnum.Mafia;
                        await ResetCache("players_get_group_statistics_by_role_filter", queryToClear, showSnackbar: false);

                        queryToClear.RoleFilter = MafiaRolesEnum.Don;
                        await ResetCache("players_get_group_statistics_by_role_filter", queryToClear, showSnackbar: false);
                    };

                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The URL is refreshed even when the tab's list is already cached, because
        /// RefreshGroupStatistics calls RefreshUrlContent before its cache check.
        /// </summary>
        protected async Task RefreshStatistics(MafiaRolesEnum? role)
        {
            CurrentRoleTab = role;
            await RefreshGroupStatistics(CurrentQuery);
        }

        protected async Task OnTabChanged(int index)
        {
            // Indices outside 1 to 4 fall back to null, the all-roles tab.
            MafiaRolesEnum? selectedRole = index switch
            {
                1 => MafiaRolesEnum.Citizen,
                2 => MafiaRolesEnum.Sheriff,
                3 => MafiaRolesEnum.Mafia,
                4 => MafiaRolesEnum.Don,
                _ => null
            };
            await RefreshStatistics(selectedRole);
        }

        /// <summary>
        /// Unlike RefreshGroupStatistics, fewer than three players returns silently, with no
        /// message.
        /// </summary>
        protected async Task RefreshPairsStatistics(SelectPlayersGroupSpecificRoleStatisticsQuery query)
        {
            if (query.Players.Count < 3)
            {
                return;
            }

            if (LoggedIn is false)
            {
                Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Warning);
                return;
            }

            Loading = true;
            StateHasChanged();

            try
            {
                // This changes the caller's query object; the server request always carries no
                // role filter.
                query.RoleFilter = null;

                var response = await HttpClient.PostAsJsonAsync("/api/tournaments_get_best_pairs_promo_for_private_rating", query);
                if (response.IsSuccessStatusCode is false)
                {
                    // On failure the previous MafiaTournamentPromoBestPairs value is kept.
                    Snackbar.Add("Ошибка при загрузке лучших пар. " + response.ReasonPhrase, Severity.Error);
                    return;
                }

                MafiaTournamentPromoBestPairsDto? statistics = await response.Content.ReadFromJsonAsync<MafiaTournamentPromoBestPairsDto>();
                MafiaTournamentPromoBestPairs = statistics;
            }
            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Fills only the list for query.RoleFilter; the other tabs stay untouched until they are
        /// selected.
        /// </summary>
        protected async Task RefreshGroupStatistics(SelectPlayersGroupSpecificRoleStatisticsQuery query)
        {
            if (query.Players.Count < 3)
            {
                Snackbar.Add("Выберите игроков и сделайте заказ закрытого рейтинга.", Severity.Info);
                return;
            }

            if (LoggedIn is false)
            {
                Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Warning);
                return;
            }

            RefreshUrlContent(query);

            // An enum value outside the five handled roles throws here, after the URL has already
            // been updated.
            var statisticsToRefresh = query.RoleFilter switch
            {
                null => AllRolesStatistics,
                MafiaRolesEnum.Citizen => CitizenRolesStatistics,
                MafiaRolesEnum.Sheriff => SheriffRolesStatistics,
                MafiaRolesEnum.Mafia => MafiaRolesStatistics,
                MafiaRolesEnum.Don => DonRolesStatistics,
                _ => throw new ArgumentOutOfRangeException(nameof(query.RoleFilter), query.RoleFilter, null)
            };

            if (statisticsToRefresh.Any())
            {
                return;
            }

            Loading = true;
            StateHasChanged();

            try
            {
                var singleRoleStatistics = await PlayersGroupSpecificRoleStatisticsQueryHandler.Handle(query);

                if (singleRoleStatistics is not null)
                {
                    var playersStatistics = singleRoleStatistics.PlayersStatistics;
                    // The list was empty before this call, so the result is ordered by
                    // PlayerStrength, highest first.
                    statisticsToRefresh.AddRange(playersStatistics.OrderByDescending(v => v.PlayerStrength));
                    // LastUpdated shows the creation time of whichever tab was fetched last, not
                    // of the list on screen.
                    LastUpdated = singleRoleStatistics.Created;
                }
            }
            finally
            {
                Loading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Every filter change goes through NavigateTo, so the URL always shows the current query
        /// state.
        /// </summary>
        protected void RefreshUrlContent(SelectPlayersGroupSpecificRoleStatisticsQuery query)
        {
            string uri = FilterToUrl(query);
            NavManager.NavigateTo(uri);
        }

        /// <summary>
        /// Turns a serialized filter, such as a stored paid request's RequestFilter, back into a
        /// page URL.
        /// </summary>
        protected string FilterToUrl(string filterString)
        {
            SelectPlayersGroupSpecificRoleStatisticsQuery query = SelectPlayersGroupSpecificRoleStatisticsQuery.Deserialize(filterString);

            return FilterToUrl(query);
        }

        protected string FilterToUrl(SelectPlayersGroupSpecificRoleStatisticsQuery query)
        {
            return UrlParametersInitializer.GetUrlString(query, NavManager.BaseUri + "playersGroup");
        }

        protected async Task CreatePaidRequest()
        {
            // The query is captured before the checks, so the request uses the filters as they are
            // at the moment of the click.
            var query = CurrentQuery;

            if (CurrentUser is null)
            {
                Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Warning);
                return;
            }

            if (string.IsNullOrWhiteSpace(query.Name))
            {
                Snackbar.Add("Введите название рейтинга.", Severity.Error);
                return;
            }

            // The player count is passed as the first argument and also shown in the confirmation
            // text. A null result means the user cancelled.
            var payment = await PaidRequestsListComponent.ConfirmPayment(query.Players.Count, string.Empty, "Покупка закрытого рейтинга", $"Закрытый рейтинг для <strong>{query.Players.Count}</strong> игроков.");
            if (payment is null)
            {
                return;
            }

            Loading = true;
            StateHasChanged();

            try
            {
                var response = await HttpClient.PostAsJsonAsync("/api/create_paid_request", new PaidRequestModelDto(
                    Requestor: CurrentUser.Email,
                    RequestFilter: query.ToString(),
                    RequestType: PaidRequestTypes.PlayersGroupStatisticsRequest,
                    RequestStatus: PaidRequestStatus.New,
                    RequestTime: DateTime.Now,
                    PaymentType: payment.Value,
                    RequestValue: query.Players.Count
                ));

                if (response.IsSuccessStatusCode is false)
                {
                    Snackbar.Add("Ошибка при запросе турнирного ассистента. " + response.ReasonPhrase, Severity.Error);
                    return;
                }

                // Filters are cleared only after the server accepts the request, so after a
                // failure the user can try again with the same filters.
                ClearFilters();
                await PaidRequestsListComponent.SelectAllPaidRequestsByCurrentUser(CurrentUser.Email);
            }
            catch (Exception e)
            {
                Snackbar.Add("Ошибка при запросе турнирного ассистента. " + e.Message, Severity.Error);
            }
            finally
            {
                // No re-render follows here, so the UI picks up Loading being false at the next
                // render.
                Loading = false;
            }
        }

        /// <summary>
        /// An empty string means valid. The length check uses the trimmed name, so " a " (length 1
        /// after trimming) fails.
        /// </summary>
        public string ValidateName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return "Название рейтинга обязательно для заполнения";
            }

            if (name.Trim().Length < 2)
            {
                return "Название рейтинга должно содержать минимум 2 символа";
            }

            return string.Empty;
        }

        private void ClearFilters()
        {
            OrganizationsFilter = ConstantSQLs.AllOrganizationsList;
            // Unlike OnInitializedAsync, the end is set to now instead of left open.
            FilterRange = new DateRange(DateTime.Now.AddYears(-3), DateTime.Now);
            OnlineFilter = null;
            PlayersToCompare.Clear();
            CurrentRoleTab = null;
            Name = string.Empty;

            RefreshUrlContent(CurrentQuery);
            StateHasChanged();
        }

        /// <summary>
        /// The title is hidden on small and extra-small breakpoints so the tab takes less space.
        /// </summary>
        protected string GetPairsTabTitle()
        {
            return CurrentBreakpoint > Breakpoint.Sm
                ? "Парная статистика"
                : string.Empty;
        }

        protected string GetGroupTabTitle()
        {
            return CurrentBreakpoint > Breakpoint.Sm
                ? "Групповая статистика"
                : string.Empty;
        }
    }
}
