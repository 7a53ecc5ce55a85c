/*
 * Backs a Blazor page that shows a tournament promo built from URL filters, lists promos already
 * cached on the server, and walks a user through a four-step paid order for a new promo.
 * OnInitializedAsync reads TournamentId, OrganizationsFilter, DateRange and OnlineFilter from the
 * query string. With a tournament id and at least one filter it loads the promo; with an id alone
 * it loads the cached list and opens the order dialog; otherwise it loads only the cached list.
 * LoadTournamentPromo polls several endpoints in turn, every three seconds, until each result
 * stops being pending. The order dialog edits its own Order* copies of the filters, and a version
 * counter makes superseded participant checks drop their results.
 */
using System.Net;
using System.Net.Http.Json;
using Blazored.LocalStorage;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using System.Diagnostics;
using System.Web;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.PaidRequests;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.TournamentPromo;

/// <summary>
/// Holds the page state and handlers. NavManager, HttpClient, Snackbar, DialogService,
/// CurrentBreakpoint, LoggedIn and WaitForAuthHeadersAsync are not declared here and come from
/// BaseViewComponent.
/// </summary>
public class BaseTournamentPromoComponent : BaseViewComponent
{
    /// <summary>
    /// Used only by ValidateTournamentPromoAvailabilityAsync to fetch a tournament's participant
    /// list. The size of that list feeds the order price and decides whether an order may go ahead.
    /// </summary>
    [Inject] private IBrowserQueryHandler<TournamentGetParticipantsQuery, TournamentGetParticipantsQueryResult> TournamentGetParticipantsQueryHandler { get; set; } = null!;
    /// <summary>
    /// ParticipantsCount is 0 whenever IsSuccess is false, so callers can copy it straight into
    /// their counters without branching.
    /// </summary>
    private sealed record TournamentPromoOrderValidationResult(bool IsSuccess, string Message, Severity Severity, int ParticipantsCount);
    /// <summary>
    /// Component reference that is filled only once the child has rendered. For this reason the
    /// first-render call in OnAfterRenderAsync checks it for null before using it.
    /// </summary>
    protected PaidRequestsListComponent PaidRequestsListComponent;
    /// <summary>
    /// Set by CheckTournamentAndPlayerBeforeOrder. It is reset to false before every check, so a
    /// result from an earlier tournament never remains in place.
    /// </summary>
    protected bool PaidRequestIsPossible = false;
    //stats
    protected int ParticipantsCount;
    //dto
    public List<MafiaTournamentPromoFilterDto> PromoFitlersFromCache { get; set; } = [];
    /// <summary>
    /// Maps each cached filter to the tournament it points at. LoadTournamentsWithPromoInCache only
    /// adds filters whose tournament lookup returned a value.
    /// </summary>
    public Dictionary<MafiaTournamentPromoFilterDto, MafiaTournamentDto> TournamentsThatHavePromos { get; set; } = [];
    public MafiaTournamentPromoDto? MafiaTournamentPromo { get; set; }
    public MafiaTournamentPromoBestPairsDto? MafiaTournamentPromoBestPairs { get; set; }
    public MafiaTournamentFutureGamesDto? FutureGamesDto { get; set; }
    public TournamentPromoFilesDto? PromoFiles { get; set; }
    public Top5MetricsList? Top5MetricsList { get; set; }
    //frontValues
    public int? TournamentId { get; set; } = null;
    public MafiaTournamentDto? MafiaTournament { get; set; }
    public IEnumerable<MafiaOrganizations> Organizations { get; set; } = [];
    public bool Loading { get; set; } = false;
    [Parameter] public required string UserEmail { get; set; }
    /// <summary>
    /// By default the range covers the year that ends today. The query string's DateRange replaces
    /// it.
    /// </summary>
    public DateRange FilterRange { get; set; } = new(DateTime.Today.AddYears(-1), DateTime.Today);
    /// <summary>
    /// Null means both online and offline games. True or false limits the games to one kind.
    /// </summary>
    public bool? OnlineFilter { get; set; } = null;
    /// <summary>
    /// Example: with organizations 1 and 3 this gives "{base}games?OrganizationsFilter=1,3". With
    /// no organizations the URL ends right after "=".
    /// </summary>
    public string SearchPlayerGamesUrlPrefix => $"{NavManager.BaseUri}games?OrganizationsFilter=" + string.Join(",", Organizations.Select(v => (int)v));
    //components
    private const string PromoPriceDescription = "€1 за 1 участника турнира";
    /// <summary>
    /// Shared options for the order dialog: it is centered and small, and Escape or a backdrop
    /// click closes it.
    /// </summary>
    protected readonly DialogOptions PromoOrderDialogOptions = new()
    {
        CloseOnEscapeKey = true,
        Position = DialogPosition.Center,
        MaxWidth = MaxWidth.Small,
        FullWidth = true,
        BackdropClick = true,
        BackgroundClass = "tournament-promo-order-dialog-backdrop"
    };
    /// <summary>
    /// The Order* members below are the dialog's working copies. OpenPromoOrderDialog fills them
    /// from the page filters, so editing an order leaves the promo being shown unchanged.
    /// </summary>
    protected bool PromoOrderDialogVisible { get; set; } = false;
    protected int PromoOrderDialogStepIndex { get; set; } = 0;
    protected int? OrderTournamentId { get; set; }
    protected MafiaTournamentDto? OrderTournament { get; set; }
    protected DateRange OrderFilterRange { get; set; } = null!;
    protected IEnumerable<MafiaOrganizations> OrderOrganizations { get; set; } = [];
    protected bool? OrderOnlineFilter { get; set; }
    protected int OrderParticipantsCount { get; set; }
    protected bool OrderStepOneValidationInProgress { get; set; }
    protected bool OrderStepOneIsValid { get; set; }
    protected bool OrderSubmitInProgress { get; set; }
    protected string? OrderStepOneValidationMessage { get; set; }
    protected Severity OrderStepOneValidationSeverity { get; set; } = Severity.Info;
    /// <summary>
    /// Incremented every time the selected tournament may have changed. A step-one check keeps its
    /// result only if this value still matches the number it started with.
    /// </summary>
    protected long OrderStepOneValidationVersion { get; set; }
    /// <summary>
    /// Example: a range of 2023-05-10 to 2024-05-10 gives "2023-05 .. 2024-05". A missing end shows
    /// "..." in its place.
    /// </summary>
    protected string FilterPeriodBadgeText => $"{FilterRange.Start?.ToString("yyyy-MM") ?? "..."} .. {FilterRange.End?.ToString("yyyy-MM") ?? "..."}";
    protected string GetPromoPeriodTitle()
    {
        // If either end is unset, the whole period counts as not set, and the fixed "not set" text
        // is returned.
        if (FilterRange.Start == null || FilterRange.End == null)
            return "не задан";

        return $"{FilterRange.Start:dd.MM.yyyy} - {FilterRange.End:dd.MM.yyyy}";
    }
    protected string GetOrganizationsFilterTitle()
    {
        // The array is built once because Organizations may be a lazy query over the URL text.
        // Enumerating that query re-parses the text each time.
        var organizations = Organizations.ToArray();
        return organizations.Length == 0
            ? "все организации"
            : string.Join(", ", organizations.Select(v => v.ToString()));
    }
    /// <summary>
    /// Both dates must be present and the start must not come after the end. A single-day range,
    /// where start equals end, passes.
    /// </summary>
    protected bool IsPromoOrderStepTwoValid =>
        OrderFilterRange.Start != null
        && OrderFilterRange.End != null
        && OrderFilterRange.Start.Value <= OrderFilterRange.End.Value;
    /// <summary>
    /// At least one organization is required. OpenPromoOrderDialog seeds the full list when the
    /// page has none, so this step begins valid.
    /// </summary>
    protected bool IsPromoOrderStepThreeValid => OrderOrganizations.Any();
    /// <summary>
    /// The final step sums up the earlier ones and also requires a resolved tournament object.
    /// </summary>
    protected bool IsPromoOrderStepFourValid =>
        OrderStepOneIsValid
        && IsPromoOrderStepTwoValid
        && IsPromoOrderStepThreeValid
        && OrderTournament != null;
    /// <summary>
    /// The price is the larger of the tournament's declared MembersCount and the number of
    /// participants actually fetched. For example, 20 members and 24 fetched gives 24, and with no
    /// tournament and no fetch it gives 0.
    /// </summary>
    protected double OrderPromoPrice =>
        Math.Max(OrderTournament?.MembersCount ?? 0, OrderParticipantsCount);
    /// <summary>
    /// Every step's action is blocked while anything is loading or submitting. Step one also waits
    /// for its participant check to finish, and any index outside 0–3 stays disabled.
    /// </summary>
    protected bool IsPromoOrderStepActionDisabled =>
        Loading
        || OrderSubmitInProgress
        || PromoOrderDialogStepIndex switch
        {
            0 => OrderStepOneValidationInProgress || !OrderStepOneIsValid,
            1 => !IsPromoOrderStepTwoValid,
            2 => !IsPromoOrderStepThreeValid,
            3 => !IsPromoOrderStepFourValid,
            _ => true
        };
    /// <summary>
    /// These lists are filled only after a promo loads in LoadTournamentPromo. Until then they
    /// remain null.
    /// </summary>
    protected List<IndividualPlayerRoleStatisticsDto> AllRolesStatistics { get; set; }
    protected List<IndividualPlayerRoleStatisticsDto> CitizenRolesStatistics { get; set; }
    protected List<IndividualPlayerRoleStatisticsDto> SheriffRolesStatistics { get; set; }
    protected List<IndividualPlayerRoleStatisticsDto> MafiaRolesStatistics { get; set; }
    protected List<IndividualPlayerRoleStatisticsDto> DonRolesStatistics { get; set; }
    /// <summary>
    /// Example: 12 shown statistics out of 30 participants gives "(12/30)" on small screens and the
    /// full label with the same numbers on larger ones.
    /// </summary>
    protected string GetIndividualTabTitle()
    {
        if (this.MafiaTournamentPromo == null)
            return "---";
        if (this.CurrentBreakpoint <= Breakpoint.Sm)
            return $"({this.MafiaTournamentPromo.ParticipantsStatistics.Count}/{this.MafiaTournamentPromo.TotalParticipants})";
        return $"Личная статистика ({this.MafiaTournamentPromo.ParticipantsStatistics.Count}/{this.MafiaTournamentPromo.TotalParticipants})";
    }
    /// <summary>
    /// The sum of the three pair counts uses lifted nullable addition. If the best-pairs result is
    /// null, every operand is null and the interpolation prints empty text, which gives "(/)".
    /// </summary>
    protected string GetPairsTabTitle()
    {
        if (this.MafiaTournamentPromo == null)
            return "---";
        if (this.CurrentBreakpoint <= Breakpoint.Sm)
            return $"({this.MafiaTournamentPromoBestPairs?.TopStrongestRedPairs.Count + this.MafiaTournamentPromoBestPairs?.StrongestBlackPairs.Count + this.MafiaTournamentPromoBestPairs?.TheMostGamesTogetherPairs.Count}/{this.MafiaTournamentPromoBestPairs?.TotalBestPairs})";
        return $"Парная статистика ({this.MafiaTournamentPromoBestPairs?.TopStrongestRedPairs.Count + this.MafiaTournamentPromoBestPairs?.StrongestBlackPairs.Count + this.MafiaTournamentPromoBestPairs?.TheMostGamesTogetherPairs.Count}/{this.MafiaTournamentPromoBestPairs?.TotalBestPairs})";
    }
    /// <summary>
    /// This title and the three after it follow one rule: "---" before a promo exists, empty text
    /// at Sm or smaller, and a plain label on larger screens.
    /// </summary>
    protected string GetGroupTabTitle()
    {
        if (this.MafiaTournamentPromo == null)
            return $"---";
        if (this.CurrentBreakpoint <= Breakpoint.Sm)
            return string.Empty;
        return $"Групповая статистика";
    }
    protected string GetTournamentTabTitle()
    {
        if (this.MafiaTournamentPromo == null)
            return $"---";
        if (this.CurrentBreakpoint <= Breakpoint.Sm)
            return string.Empty;
        return $"Турниры";
    }
    protected string GetFutureGamesTabTitle()
    {
        if (this.MafiaTournamentPromo == null)
            return $"---";
        if (this.CurrentBreakpoint <= Breakpoint.Sm)
            return string.Empty;
        return $"Игры";
    }
    protected string GetPromoFilesTabTitle()
    {
        if (this.MafiaTournamentPromo == null)
            return $"---";
        if (this.CurrentBreakpoint <= Breakpoint.Sm)
            return string.Empty;
        return $"Файлы";
    }
    /// <summary>
    /// Copies the page state into the order fields and clears the results of earlier checks. The
    /// version is then bumped so that any check still running discards its answer.
    /// </summary>
    protected async Task OpenPromoOrderDialog()
    {
        PromoOrderDialogVisible = true;
        PromoOrderDialogStepIndex = 0;
        OrderTournamentId = TournamentId;
        OrderTournament = MafiaTournament;
        // A new DateRange is created so that editing dates in the dialog does not change
        // FilterRange through a shared reference.
        OrderFilterRange = new DateRange
        {
            Start = FilterRange.Start,
            End = FilterRange.End
        };
        // An empty page filter means every organization. This branch makes that explicit by
        // seeding the complete list, which the order can then narrow.
        OrderOrganizations = Organizations.Any()
            ? Organizations.ToArray()
            : ConstantSQLs.AllOrganizationsList.ToArray();
        OrderOnlineFilter = OnlineFilter;
        OrderParticipantsCount = 0;
        OrderStepOneIsValid = false;
        OrderStepOneValidationInProgress = false;
        OrderSubmitInProgress = false;
        OrderStepOneValidationSeverity = Severity.Info;
        OrderStepOneValidationMessage = OrderTournament == null ? "Сначала выберите турнир." : null;
        OrderStepOneValidationVersion++;

        // When only the id is known, as when the page opens from a URL with just TournamentId, the
        // tournament is fetched here so that validation and pricing have an object to work with.
        if (OrderTournament == null && OrderTournamentId != null)
        {
            var tournament = await HttpClient.GetTournamentById(OrderTournamentId.Value);
            OrderTournament = tournament;
        }

        // Unlike OnOrderTournamentChanged, this call is awaited. The dialog therefore opens with
        // the participant check already finished.
        if (OrderTournament != null)
        {
            await ValidatePromoOrderStepOneAsync(OrderStepOneValidationVersion);
        }
    }
    /// <summary>
    /// Does nothing while Loading is set. This keeps a submission in progress from being dismissed
    /// halfway through.
    /// </summary>
    protected void ClosePromoOrderDialog()
    {
        if (Loading)
            return;

        PromoOrderDialogVisible = false;
        PromoOrderDialogStepIndex = 0;
        OrderSubmitInProgress = false;
    }
    /// <summary>
    /// Handles a change of tournament in step one. The tournament may be null, since it is read
    /// with "?.". The order state is reset and the version bumped before a new check starts. For
    /// example, if tournament A's check runs at version 5 and B is picked, raising it to 6, A's
    /// late result is ignored.
    /// </summary>
    protected void OnOrderTournamentChanged(MafiaTournamentDto tournament)
    {
        OrderTournament = tournament;
        OrderTournamentId = tournament?.Id;
        OrderParticipantsCount = 0;
        OrderStepOneValidationVersion++;
        OrderStepOneIsValid = false;
        OrderStepOneValidationInProgress = false;
        OrderStepOneValidationSeverity = Severity.Info;
        OrderStepOneValidationMessage = OrderTournament == null ? "Сначала выберите турнир." : null;

        if (OrderTournament != null)
        {
            // The check is started and not awaited. It catches its own errors and pushes
            // re-renders through InvokeAsync.
            _ = ValidatePromoOrderStepOneAsync(OrderStepOneValidationVersion);
        }
    }
    protected void SetOrderOnlineFilter(bool? onlineFilter)
    {
        OrderOnlineFilter = onlineFilter;
    }
    protected string GetOrderOnlineFilterTitle(bool? onlineFilter)
    {
        // Maps the three states to their labels. Null stands for online and offline together.
        return onlineFilter switch
        {
            true => "Только Online",
            false => "Только Offline",
            _ => "Online + Offline"
        };
    }
    protected string GetOrderOnlineFilterTitle()
    {
        return GetOrderOnlineFilterTitle(OrderOnlineFilter);
    }
    protected string GetOrderOrganizationsTitle()
    {
        // This is the same rendering as GetOrganizationsFilterTitle, applied to the order's own
        // copy of the organizations.
        var organizations = OrderOrganizations.ToArray();
        return organizations.Length == 0
            ? "все организации"
            : string.Join(", ", organizations.Select(v => v.ToString()));
    }
    /// <summary>
    /// Runs the participant check for the order's tournament. Each write that follows the await is
    /// guarded by validationVersion, so only the newest caller's result reaches the UI.
    /// </summary>
    protected async Task ValidatePromoOrderStepOneAsync(long validationVersion)
    {
        if (OrderTournament == null)
            return;

        // The spinner is shown and the old message cleared before the slow call begins.
        OrderStepOneValidationInProgress = true;
        OrderStepOneValidationMessage = null;
        await InvokeAsync(StateHasChanged);

        try
        {
            var validation = await ValidateTournamentPromoAvailabilityAsync(OrderTournament);

            // A newer selection has replaced this one, so its state is left untouched.
            if (validationVersion != OrderStepOneValidationVersion)
                return;

            OrderParticipantsCount = validation.ParticipantsCount;
            OrderStepOneIsValid = validation.IsSuccess;
            OrderStepOneValidationSeverity = validation.Severity;
            OrderStepOneValidationMessage = validation.Message;
        }
        catch (Exception e)
        {
            // An exception from a check that has already been replaced is dropped, for the same
            // version reason.
            if (validationVersion != OrderStepOneValidationVersion)
                return;

            OrderParticipantsCount = 0;
            OrderStepOneIsValid = false;
            OrderStepOneValidationSeverity = Severity.Error;
            // The exception message is appended to the fixed error text so the user can see the
            // cause.
            OrderStepOneValidationMessage = $"Ошибка при проверке данных для заказа. {e.Message}";
        }
        finally
        {
            // Only the current run clears the in-progress flag. A replaced run must not hide the
            // spinner of the newer run that is still going.
            if (validationVersion == OrderStepOneValidationVersion)
            {
                OrderStepOneValidationInProgress = false;
                await InvokeAsync(StateHasChanged);
            }
        }
    }
    /// <summary>
    /// Reads the filters from the URL and picks the page mode. The filters are parsed before any
    /// request so that later loads use them.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        // Парсим URL-параметры
        var uri = new Uri(this.NavManager.Uri);
        // ParseQuery decodes the query string into a dictionary of keys and values.
        var queryParams = QueryHelpers.ParseQuery(uri.Query);
        var hasTournamentId = queryParams.ContainsKey("TournamentId");
        var hasOrganizationsFilter = queryParams.ContainsKey("OrganizationsFilter");
        var hasDateRange = queryParams.ContainsKey("DateRange");
        var hasOnlineFilter = queryParams.ContainsKey("OnlineFilter");

        // A TournamentId that is not a valid integer is ignored, and the page treats it as having
        // no tournament.
        if (hasTournamentId)
            if (int.TryParse(queryParams["TournamentId"].ToString(), out var tournamentId))
                TournamentId = tournamentId;

        // Example: "1,,3" gives organizations 1 and 3, because empty entries are removed. A
        // non-numeric entry makes int.Parse throw. Because the query is lazy, that parsing happens
        // whenever Organizations is enumerated.
        if (hasOrganizationsFilter)
            Organizations = queryParams["OrganizationsFilter"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Select(v => (MafiaOrganizations)v);

        // DateRange must contain two dates separated by a comma, which DateTime.Parse reads using
        // the current culture. With fewer than two parts, indexing dates[1] throws.
        if (hasDateRange)
        {
            var dates = queryParams["DateRange"].ToString().Split(',').Select(DateTime.Parse).ToArray();
            FilterRange = new DateRange(dates[0], dates[1]);
        }

        // bool.Parse ignores case, so the "True"/"False" text that LoadTournamentPromo writes into
        // the URL reads back correctly.
        if (hasOnlineFilter)
            OnlineFilter = bool.Parse(queryParams["OnlineFilter"].ToString());

        // Waits for authentication headers so the API calls below are sent with the user's
        // credentials.
        await WaitForAuthHeadersAsync();

        // The presence of any filter key, even an empty one, is what chooses the promo view over
        // the order flow.
        if (TournamentId != null && (hasOrganizationsFilter || hasDateRange || hasOnlineFilter))
        {
            await LoadTournamentPromo();
        }
        else if (TournamentId != null)
        {
            await LoadTournamentsWithPromoInCache();
            await OpenPromoOrderDialog();
        }
        else
        {
            await LoadTournamentsWithPromoInCache();
        }
    }
    /// <summary>
    /// The child component reference only exists after the first render, so the current user's paid
    /// requests are loaded here, and only when the page is in list mode.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            if (TournamentId == null && PaidRequestsListComponent != null)
            {
                await PaidRequestsListComponent.SelectAllPaidRequestsByCurrentUser(UserEmail);
            }
        }
        
        await base.OnAfterRenderAsync(firstRender);
    }
    /// <summary>
    /// Reloads the list of cached promos. It makes one tournament request per filter, in sequence,
    /// and keeps only the filters whose tournament was found.
    /// </summary>
    public async Task LoadTournamentsWithPromoInCache()
    {
        // Clearing the current promo puts the page back into list mode.
        MafiaTournamentPromo = null;
        PromoFitlersFromCache.Clear();
        TournamentsThatHavePromos.Clear();
        
        var response = await HttpClient.GetAsync("/api/tournaments_get_existing_promos");
        if (!response.IsSuccessStatusCode)
        {
            // On failure the list stays empty, and the reason phrase is shown in the message.
            Snackbar.Add("Ошибка при загрузке турниров с промо. " + response.ReasonPhrase, Severity.Error);
            return;
        }
        
        var filters = await response.Content.ReadFromJsonAsync<List<MafiaTournamentPromoFilterDto>>();
        PromoFitlersFromCache = filters ?? [];
        
        var validFilters = new List<MafiaTournamentPromoFilterDto>();
        foreach (var filter in PromoFitlersFromCache)
        {
            var tournament = await HttpClient.GetTournamentById(filter.TournamentId);
            if (tournament != null)
            {
                TournamentsThatHavePromos.Add(filter, tournament);
                validFilters.Add(filter);
            }
        }
        
        // Filters whose tournament could not be loaded are dropped here, so the list matches the
        // keys of the dictionary.
        PromoFitlersFromCache = validFilters;
    }
    public async Task LoadTournamentPromo()
    {
        // Loads the full promo for the current filters. The order is fixed: the main promo, then
        // best pairs, then future games, then files.
        MafiaTournamentPromo = null;
        PromoFitlersFromCache.Clear();
        TournamentsThatHavePromos.Clear();
        
        MafiaTournamentPromoBestPairs = null;
        FutureGamesDto = null;
        PromoFiles = null;
        // The loading state is rendered before the first request so the page shows progress
        // straight away.
        Loading = true;
        StateHasChanged();

        var sw = Stopwatch.StartNew();
        try
        {
            // Without a tournament there is nothing to request. The finally block still clears
            // Loading.
            if (TournamentId == null)
            {
                Snackbar.Add("Не выбран турнир.", Severity.Error);
                MafiaTournamentPromo = null;
                return;
            }
            
            try
            {
                //промо турнира
                var urlFrom = "/tournamentPromo?TournamentId=" + TournamentId;

                if (Organizations.Any())
                    urlFrom += "&OrganizationsFilter=" + string.Join(",", Organizations.Select(v => (int)v));

                urlFrom += $"&DateRange={FilterRange.Start:yyyy-MM-dd},{FilterRange.End:yyyy-MM-dd}";
                if (OnlineFilter != null)
                    urlFrom += $"&OnlineFilter={OnlineFilter}";
                // Updates the address bar without a full reload. Reopening that URL takes the load
                // branch of OnInitializedAsync again.
                NavManager.NavigateTo(urlFrom, false, false);
                // Polls every three seconds. It stops on a failed status, on a null body, or once
                // IsPending is false. An IsPending of null means the build has just started on the
                // server.
                while (true)
                {
                    var response = await HttpClient.PostAsJsonAsync("/api/tournaments_get_promo_by_id", BuildFilter(false));
                    if (!response.IsSuccessStatusCode)
                    {
                        // A 401 response is treated as "this promo needs to be paid for".
                        // Signed-in users see the paid-feature dialog and then the cached list,
                        // while anonymous users get a prompt to sign in.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                             if (LoggedIn)
                             {
                                 var paidFeatureParameters = new DialogParameters<PaidFeatureDialog>
                                 {
                                     { v => v.Title, "Промо выбранного турнира недоступно" },
                                     { v => v.TitleShort, "Промо недоступно" },
                                     { v => v.TitleIcon, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>" },
                                     { v => v.TitleIconColor, Color.Warning },
                                     { v => v.Description, "Составление нового промо для турнира - платная функция сайта. Примеры уже готовых промо можете бесплатно посмотреть на этой странице." },
                                     { v => v.PriceDescription, "Цена: 1€ за 1 участника" }
                                 };
                                 await this.DialogService.ShowAsync<PaidFeatureDialog>("Промо выбранного турнира недоступно", paidFeatureParameters);
                                 await LoadTournamentsWithPromoInCache();
                             }
                             else
                             {
                                 this.Snackbar.Add("Для создания нового промо, нужно вначале пройти авторизацию", Severity.Warning);
                             }
                            return;
                        }
                        else
                        {
                            Snackbar.Add("Ошибка при загрузке промо турнира. " + response.ReasonPhrase,
                                Severity.Error);
                            await LoadTournamentsWithPromoInCache();
                            return;
                        }
                    }

                    var tournamentPromo = await response.Content.ReadFromJsonAsync<MafiaTournamentPromoDto>();
                    MafiaTournamentPromo = tournamentPromo;
                    StateHasChanged();
                    // A null body ends the loop, and the check after the loop then returns without
                    // building any statistics.
                    if (MafiaTournamentPromo == null)
                    {
                        break;
                    }

                    if (MafiaTournamentPromo.IsPending == false)
                    {
                        break;
                    }

                    // The message box is awaited, so polling pauses until the user closes it.
                    if (MafiaTournamentPromo.IsPending == null)
                    {
                        await DialogService.ShowMessageBox($"Составление промо турнира начато.", $"Это может занять несколько минут. Сайт сообщит когда процесс будет полностью завершен.", "Ок");
                    }
                    
                    await Task.Delay(3000);
                }
                
                if (MafiaTournamentPromo == null)
                    return;
                
                // Builds the top-five metrics and the per-role lists from the participants.
                // Players without statistics for a role are left out of that role's list, but
                // AllRolesStatistics has one entry for every participant.
                this.Top5MetricsList = new();
                this.Top5MetricsList.Init(this.MafiaTournamentPromo.ParticipantsStatistics);
                this.AllRolesStatistics = MafiaTournamentPromo.ParticipantsStatistics.Select(v => v.AllRoleStatistics).ToList();
                this.CitizenRolesStatistics = MafiaTournamentPromo.ParticipantsStatistics.Where(v => v.CitizenRoleStatistics != null).Select(v => v.CitizenRoleStatistics!).ToList();
                this.SheriffRolesStatistics = MafiaTournamentPromo.ParticipantsStatistics.Where(v => v.SheriffRoleStatistics != null).Select(v => v.SheriffRoleStatistics!).ToList();
                this.MafiaRolesStatistics = MafiaTournamentPromo.ParticipantsStatistics.Where(v => v.MafiaRoleStatistics != null).Select(v => v.MafiaRoleStatistics!).ToList();
                this.DonRolesStatistics = MafiaTournamentPromo.ParticipantsStatistics.Where(v => v.DonRoleStatistics != null).Select(v => v.DonRoleStatistics!).ToList();
                //лучшие пары
                while (true)
                {
                    var responseBP =
                        await HttpClient.PostAsJsonAsync("/api/tournaments_get_best_pairs_promo_by_id", BuildFilter(false));
                    if (!responseBP.IsSuccessStatusCode)
                    {
                        Snackbar.Add("Ошибка при загрузке лучших пар. " + responseBP.ReasonPhrase, Severity.Error);
                        return;
                    }

                    var tournamentPromoBP =
                        await responseBP.Content.ReadFromJsonAsync<MafiaTournamentPromoBestPairsDto>();
                    MafiaTournamentPromoBestPairs = tournamentPromoBP;
                    StateHasChanged();
                    if (MafiaTournamentPromoBestPairs == null)
                    {
                        break;
                    }

                    if (MafiaTournamentPromoBestPairs.IsPending == false)
                    {
                        break;
                    }

                    await Task.Delay(3000);
                }

                // Future games are loaded before files because LoadPromoFiles reads FutureGamesDto
                // to choose its error message. Each of these calls sets Loading and clears it
                // again in its own finally.
                await LoadFutureGames();
                await LoadPromoFiles();

                // A build that took longer than three minutes ends with a message box showing the
                // elapsed time. Faster builds only show a snackbar.
                if (sw.Elapsed.TotalMinutes > 3)
                {
                    var message = $"Составление промо турнира завершено за {sw.Elapsed.TotalMinutes:F2} минут.";
                    await DialogService.ShowMessageBox($"Составление промо турнира завершено", message, "Ок");
                }
                else
                {
                    Snackbar.Add("Промо турнира успешно загружено", Severity.Success);
                }
            }
            catch (Exception e)
            {
                // The error is shown and then rethrown. The outer finally still clears Loading
                // before the exception leaves this method.
                Snackbar.Add("Ошибка при загрузке промо турнира. " + e.Message, Severity.Error);
                throw;
            }
        }
        finally
        {
            Loading = false;
            StateHasChanged();
        }
    }
    /// <summary>
    /// Polls the future-games endpoint. recreate applies only to the first request, and the loop
    /// resets it so that later polls only ask for status.
    /// </summary>
    protected async Task LoadFutureGames(bool recreate = false)
    {
        Loading = true;
        StateHasChanged();

        try
        {
            while (true)
            {
                var responseFG = await HttpClient.PostAsJsonAsync("/api/tournaments_get_promo_future_games_by_id",
                    BuildFilter(recreate));
                if (!responseFG.IsSuccessStatusCode)
                {
                    // On failure FutureGamesDto keeps whatever value it had before this call.
                    Snackbar.Add($"Рассадка недоступна", Severity.Warning);
                    return;
                }

                var futureGamesDto = await responseFG.Content.ReadFromJsonAsync<MafiaTournamentFutureGamesDto>();
                this.FutureGamesDto = futureGamesDto;
                if (this.FutureGamesDto == null)
                {
                    break;
                }

                if (this.FutureGamesDto.IsPending == false)
                {
                    break;
                }

                recreate = false;
                await Task.Delay(3000);
            }

            // A finished result with no games is reported as a seating that is not ready yet, not
            // as an error.
            if (this.FutureGamesDto != null && !this.FutureGamesDto.Games.Any())
            {
                Snackbar.Add("Рассадка еще не готова. Попробуйте загрузить рассадку позже.", Severity.Warning);
            }
        }
        finally
        {
            Loading = false;
            StateHasChanged();
        }
    }
    /// <summary>
    /// Polls the promo-files endpoint in the same way. PromoFiles is cleared first and again during
    /// each pending round, so the UI never shows a half-built result.
    /// </summary>
    protected async Task LoadPromoFiles(bool recreate = false)
    {
        Loading = true;
        this.PromoFiles = null;
        StateHasChanged();
        try
        {
            while (true)
            {
                var responseFiles =
                    await HttpClient.PostAsJsonAsync("/api/tournaments_get_promo_files_by_id", BuildFilter(recreate));
                if (!responseFiles.IsSuccessStatusCode)
                {
                    // The message depends on the future games: with no seating loaded, a failure
                    // is explained as missing seating, and otherwise it is reported as a load
                    // error.
                    if (this.FutureGamesDto == null || !this.FutureGamesDto.Games.Any())
                    {
                        Snackbar.Add("Для загрузки файлов нужна готовая рассадка на сайте организации",
                            Severity.Warning);
                    }
                    else
                    {
                        Snackbar.Add("Ошибка при загрузке файлов промо турнира. " + responseFiles.ReasonPhrase,
                            Severity.Error);
                    }

                    return;
                }

                var promoFilesDto = await responseFiles.Content.ReadFromJsonAsync<TournamentPromoFilesDto>();
                this.PromoFiles = promoFilesDto;
                if (this.PromoFiles == null)
                {
                    break;
                }

                if (this.PromoFiles.IsPending == false)
                {
                    break;
                }

                this.PromoFiles = null;
                recreate = false;
                await Task.Delay(3000);
            }

            // A result where both the HTML and PDF badge URLs are blank is reported as a failed
            // generation.
            if (this.PromoFiles != null && string.IsNullOrWhiteSpace(this.PromoFiles.GeneratedPlayerBadgesHtmlUrl) && string.IsNullOrWhiteSpace(this.PromoFiles.GeneratedPlayerBadgesPdfUrl))
            {
                Snackbar.Add($"Не удалось сгенерировать файлы промо турнира.", Severity.Warning);
            }
        }
        finally
        {
            Loading = false;
            StateHasChanged();
        }
    }
    /// <summary>
    /// Turns a serialized filter string into a promo URL and navigates there. With forceLoad the
    /// page reloads completely.
    /// </summary>
    protected void NavigateByFilter(string filterString, bool forceLoad)
    {
        var url = FilterToUrl(filterString);
        NavManager.NavigateTo(url, forceLoad);
    }
    protected string FilterToUrl(string filterString)
    {
        var filter = MafiaTournamentPromoFilterDto.FromString(filterString);
        return GetUrlForTournamentPromoFilter(filter);
    }
    /// <summary>
    /// OrganizationsFilter is always included, even when it is empty, for example
    /// "OrganizationsFilter=". The key alone makes OnInitializedAsync load the promo and not open
    /// the order dialog.
    /// </summary>
    protected string GetUrlForTournamentPromoFilter(MafiaTournamentPromoFilterDto filter)
    {
        var url = $"/tournamentPromo?TournamentId={filter.TournamentId}&OrganizationsFilter={string.Join(",", filter.Organizations.Select(v => (int)v))}";
        if (filter.From != null && filter.To != null)
        {
            url += $"&DateRange={filter.From:yyyy-MM-dd},{filter.To:yyyy-MM-dd}";
        }
        if (filter.OnlineFilter != null)
        {
            url += $"&OnlineFilter={filter.OnlineFilter}";
        }
        return url;
    }
    /// <summary>
    /// Example: the name "Cup" with 01.01.2024–01.06.2024, online only and one organization gives
    /// "… &lt;strong&gt;Cup&lt;/strong&gt;… (с 01.01.2024 по 01.06.2024) (Online) (OrgName)". A
    /// null OnlineFilter appears as "(Online+Offline)".
    /// </summary>
    protected string GetTitleForTournamentPromoFilter(string name, MafiaTournamentPromoFilterDto filter)
    {
        var title = $"Готовое промо для <strong>{name}</strong>. Статистика игроков рассчитана по фильтрам:";
        if (filter.From != null && filter.To != null)
        {
            title += $" (с {filter.From:dd.MM.yyyy} по {filter.To:dd.MM.yyyy})";
        }
        if (filter.OnlineFilter.HasValue)
        {
            title += " (" + (filter.OnlineFilter.Value ? "Online" : "Offline") + ")";
        }
        else
        {
            title += " (Online+Offline)";
        }
        if (filter.Organizations.Count() != 0)
        {
            title += " (" + string.Join(", ", filter.Organizations.Select(v => v.ToString()));
            title += ")";
        }
        return title;
    }

    /// <summary>
    /// Builds the request body from the page filters, not the order copies. A missing tournament id
    /// is sent as 0.
    /// </summary>
    private MafiaTournamentPromoFilterDto BuildFilter(bool recreate) => new()
    {
        TournamentId = TournamentId ?? 0,
        Recreate = recreate,
        Organizations = Organizations,
        From = FilterRange.Start,
        To = FilterRange.End,
        OnlineFilter = OnlineFilter
    };
    /// <summary>
    /// Rechecks the tournament, dates and organizations, asks for payment confirmation, and then
    /// creates the paid request. A null payment type means the dialog was dismissed, and the method
    /// stops there.
    /// </summary>
    protected async Task SubmitPromoOrderAsync()
    {
        if (OrderTournamentId == null || OrderTournament == null)
        {
            Snackbar.Add("Не выбран турнир.", Severity.Error);
            return;
        }

        if (!IsPromoOrderStepTwoValid)
        {
            Snackbar.Add("Укажите корректный диапазон дат.", Severity.Error);
            return;
        }

        if (!IsPromoOrderStepThreeValid)
        {
            Snackbar.Add("Выберите хотя бы одну организацию.", Severity.Error);
            return;
        }

        var selectedPaymentType = await ConfirmPaymentAsync(
            OrderPromoPrice,
            PromoPriceDescription,
            "Покупка промо турнира",
            $"Промо для турнира: <strong>{OrderTournament.Name} ({OrderTournament.Date:D})</strong>",
            PreparePromoOrderSubmitAsync);

        if (selectedPaymentType == null)
        {
            return;
        }

        // The callback may already have set the flag. Task.Yield gives the renderer a chance to
        // show the disabled state before the request starts.
        if (!OrderSubmitInProgress)
        {
            OrderSubmitInProgress = true;
            await InvokeAsync(StateHasChanged);
            await Task.Yield();
        }

        Loading = true;
        await InvokeAsync(StateHasChanged);
        await Task.Yield();

        try
        {
            var promoOrderFilter = new MafiaTournamentPromoFilterDto
            {
                TournamentId = OrderTournamentId.Value,
                From = OrderFilterRange.Start,
                To = OrderFilterRange.End,
                Organizations = OrderOrganizations.ToArray(),
                OnlineFilter = OrderOnlineFilter,
                Recreate = false
            };

            var response = await HttpClient.PostAsJsonAsync("/api/create_paid_request",
                new PaidRequestModelDto(
                    UserEmail,
                    promoOrderFilter.ToString(),
                    PaidRequestTypes.TournamentPromo,
                    PaidRequestStatus.NotPaid,
                    DateTime.Now,
                    selectedPaymentType.Value,
                    OrderPromoPrice));

            if (!response.IsSuccessStatusCode)
            {
                // The error body may be a JSON string, so its surrounding quotes are removed. An
                // empty body falls back to the reason phrase.
                var responseText = (await response.Content.ReadAsStringAsync()).Trim();
                if (responseText.StartsWith('"') && responseText.EndsWith('"'))
                {
                    responseText = responseText.Trim('"');
                }

                Snackbar.Add(
                    string.IsNullOrWhiteSpace(responseText)
                        ? "Ошибка при запросе промо турнира. " + response.ReasonPhrase
                        : responseText,
                    Severity.Error);
                return;
            }

            Snackbar.Add("Заявка на промо турнира создана.", Severity.Success);
            PromoOrderDialogVisible = false;
            // A forced reload of the bare page URL brings the list mode back, and with it the
            // refreshed paid requests.
            NavManager.NavigateTo("/tournamentPromo", true);
        }
        catch (Exception e)
        {
            Snackbar.Add("Ошибка при запросе промо турнира. " + e.Message, Severity.Error);
        }
        finally
        {
            // Both flags are cleared whatever the outcome. On success the reload replaces the page
            // anyway.
            OrderSubmitInProgress = false;
            Loading = false;
        }
    }
    /// <summary>
    /// Always returns true after marking the submission as in progress and yielding once so that
    /// state can render.
    /// </summary>
    protected async Task<bool> PreparePromoOrderSubmitAsync(PaymentType _)
    {
        OrderSubmitInProgress = true;
        await InvokeAsync(StateHasChanged);
        await Task.Yield();
        return true;
    }
    /// <summary>
    /// Opens the payment dialog and returns the chosen payment type. A null dialog result or null
    /// Data gives null, which callers treat as cancelled.
    /// </summary>
    protected async Task<PaymentType?> ConfirmPaymentAsync(
        double priceValue,
        string priceDescription,
        string title,
        string description,
        Func<PaymentType, Task<bool>>? onSubmitAsync = null)
    {
        var dialog = await DialogService.ShowAsync<PaymentDialogComponent>(
            title,
            new DialogParameters<PaymentDialogComponent>
            {
                { v => v.Title, title },
                { v => v.TitleShort, title },
                { v => v.TitleIcon, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>" },
                { v => v.TitleIconColor, Color.Info },
                { v => v.Description, description },
                { v => v.PriceDescription, priceDescription },
                { v => v.PriceValue, priceValue },
                { v => v.OnSubmitAsync, onSubmitAsync }
            });

        var result = await dialog.Result;
        return (PaymentType?)result?.Data;
    }
    /// <summary>
    /// Switches the page tournament and runs the availability check. When the check fails, the
    /// paid-requests list is reloaded.
    /// </summary>
    protected async Task TournamentChanged(MafiaTournamentDto dto)
    {
        this.TournamentId = dto?.Id;
        this.MafiaTournament = dto;
        var valid = await CheckTournamentAndPlayerBeforeOrder();
        if (!valid)
        {
            StateHasChanged();
            await PaidRequestsListComponent.SelectAllPaidRequestsByCurrentUser(UserEmail);
        }
    }
    /// <summary>
    /// Resets the possible flag and the count before checking, and returns false straight away when
    /// there is no tournament.
    /// </summary>
    private async Task<bool> CheckTournamentAndPlayerBeforeOrder()
    {
        PaidRequestIsPossible = false;
        ParticipantsCount = 0;
        if (MafiaTournament == null)
        {
            return false;
        }

        Loading = true;
        StateHasChanged();

        try
        {
            var validation = await ValidateTournamentPromoAvailabilityAsync(MafiaTournament);
            PaidRequestIsPossible = validation.IsSuccess;
            ParticipantsCount = validation.ParticipantsCount;

            if (!validation.IsSuccess)
            {
                // Only failures are announced. A successful check just updates
                // PaidRequestIsPossible and ParticipantsCount.
                Snackbar.Add(validation.Message, validation.Severity);
            }

            return validation.IsSuccess;
        }
        finally
        {
            Loading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// A tournament without a Url fails at once, with no query. Otherwise the participants are
    /// fetched, and a null or empty list counts as a failure. Example: 24 players gives success
    /// with ParticipantsCount 24.
    /// </summary>
    private async Task<TournamentPromoOrderValidationResult> ValidateTournamentPromoAvailabilityAsync(MafiaTournamentDto tournament)
    {
        if (tournament.Url == null)
        {
            return new TournamentPromoOrderValidationResult(false, "Не удалось определить источник участников выбранного турнира.", Severity.Error, 0);
        }
        var players = await this.TournamentGetParticipantsQueryHandler.Handle(new TournamentGetParticipantsQuery(tournament.Id));
        if (players == null || players.Count == 0)
        {
            return new TournamentPromoOrderValidationResult(false, $"Не удалось загрузить список участников турнира. Попробуйте позже.", Severity.Error, 0);
        }

        return new TournamentPromoOrderValidationResult(
            true,
            $"Список участников загружен. Сейчас подтверждено {players.Count} человек. Можно переходить дальше.",
            Severity.Success,
            players.Count);
    }
}
