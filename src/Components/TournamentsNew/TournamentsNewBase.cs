/*
 * Loads one page of tournaments for a filter state read from the page URL, and keeps the URL, the
 * list and a total count in step. On start the state is parsed from the URI. LoadDataInternalAsync
 * then wraps LoadDataAsync with a loading flag and an error snackbar. LoadDataAsync sends a query
 * built from the state, fetches the count with the same filters, retries once when the first page
 * is empty, and sorts the rows for display. Filter and page changes write the state back into the
 * URL before reloading, and derived components can hook in by overriding the virtual methods.
 */
using System.Net.Http.Json;
using System.Text.Json;

using Blazored.LocalStorage;

using Microsoft.AspNetCore.Components;

using MudBlazor;

using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Dialogs;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Services;
using CalnoLix.Models;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.TournamentsCalendar;
using static MudBlazor.CategoryTypes;
using System.Linq;

namespace CalnoLix.WebUI.Components.TournamentsNew;

public abstract class TournamentsNewBase : BaseViewComponent
{
    /// <summary>
    /// Every query builder reads this state. OnInitializedAsync and RedirectToDefaultAsync replace
    /// it with a new object, so a reference held across those calls points to the old instance.
    /// </summary>
    protected TournamentsNewState state = TournamentsNewState.CreateDefault();
    /// <summary>
    /// Holds the current server page as returned. filteredTournaments holds the same rows after
    /// ApplyClientFilters has sorted them.
    /// </summary>
    protected List<MafiaTournamentDto> allTournaments = new();
    protected List<MafiaTournamentDto> filteredTournaments = new();
    /// <summary>
    /// Counts all matching tournaments across every page, and TotalPages uses it.
    /// </summary>
    protected int totalCount;

    [Inject] protected IBrowserQueryHandler<SelectCityTournamentsQuery, List<MafiaTournamentDto>> TournamentsHandler { get; set; } = null!;
    [Inject] protected IBrowserQueryHandler<SelectCityTournamentsCountQuery, int> CountHandler { get; set; } = null!;
    /// <summary>
    /// Any user with a non-blank email counts as logged in, and this flag is passed to the
    /// tournament dialog.
    /// </summary>
    protected bool IsLoggedIn => !string.IsNullOrWhiteSpace(CurrentUser?.Email);
    protected bool IsAdminUser => CurrentUser?.Role == UserRoles.Admin;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The state is parsed from the current URI before the first load, so opening a link with
        // query parameters reproduces its filters and page.
        state = TournamentsNewUrlState.Parse(NavManager.Uri);
        await LoadDataInternalAsync();
    }

    protected virtual async Task LoadDataAsync()
    {
        var query = BuildTournamentsQuery();
        var result = await TournamentsHandler.Handle(query);

        // When the handler returns null, a warning is shown, the state resets to defaults and the
        // page navigates to the plain tournaments URL. The previous list and count are left as
        // they were.
        if (result is null)
        {
            Snackbar.Add("Для неавторизованных пользователей доступны только стандартные фильтры.", Severity.Warning);
            await RedirectToDefaultAsync();
            return;
        }

        allTournaments = result;
        // The count uses the same filters without Skip and Take, so it covers the whole result set
        // rather than one page.
        totalCount = await FetchTotalCountAsync();

        // An empty first page gets one more attempt after 600 ms. If the retry also returns null,
        // the empty first result stays. By default, later pages are not retried.
        if (ShouldRetryEmptyResult())
        {
            await Task.Delay(600);
            result = await TournamentsHandler.Handle(query);
            if (result is not null)
            {
                allTournaments = result;
                totalCount = await FetchTotalCountAsync();
            }
        }

        // Sorting runs after any retry, so filteredTournaments always reflects the final
        // allTournaments.
        ApplyClientFilters();
        await OnAfterDataLoadedAsync();
    }

    /// <summary>
    /// With the fixed page size of 50, a totalCount of 0 gives 1 page, 50 gives 1 page and 51 gives
    /// 2. Math.Max keeps the pager at one page or more.
    /// </summary>
    protected int TotalPages => Math.Max(1, (int)Math.Ceiling((double)totalCount / state.PageSize));

    protected SelectCityTournamentsQuery BuildTournamentsQuery()
    {
        var (from, to) = state.GetDateRange();

        // The spread copies the selected organizations into a new array, so the query does not
        // share the state's collection.
        MafiaOrganizations[] organizations = [.. state.Organizations];
        // The shared calendar helper expands the selected regions, and the expanded array is what
        // goes into the query.
        Regions[] regions = TournamentCalendarShared.ExpandRegionsForServerFilter(state.Regions);

        // A blank or whitespace-only search is sent as null instead of as text.
        string? search = string.IsNullOrWhiteSpace(state.SearchText) ? null : state.SearchText;

        DateTime? dateFrom = from;
        DateTime? dateTo = to;

        int? minMembers = TournamentCalendarShared.GetMembersCountFromFilter(state.ParticipantsMode);
        int? maxMembers = TournamentCalendarShared.GetMembersCountToFilter(state.ParticipantsMode);

        // Past maps to true and Upcoming to false. Any other time mode sends null.
        bool? isOverTime = state.TimeMode switch
        {
            TournamentsTimeMode.Past => true,
            TournamentsTimeMode.Upcoming => false,
            _ => null
        };

        // Years are sent only in Past mode with one or more years selected. Years left in the
        // state while in Upcoming mode are ignored.
        int[]? years = state.TimeMode == TournamentsTimeMode.Past && state.SelectedYears.Count > 0
            ? [.. state.SelectedYears]
            : null;

        // The main paged list never filters by city.
        Cities[]? cities = null;

        bool? hasVideo = state.Video switch
        {
            VideoFilter.With => true,
            VideoFilter.Without => false,
            _ => null
        };

        // Page is zero-based. For example, page 2 with a page size of 50 skips 100 rows and takes
        // 50.
        int skip = state.Page * state.PageSize;
        int take = state.PageSize;

        return new SelectCityTournamentsQuery(
            Organizations: organizations,
            Regions: regions,
            SearchText: search,
            DateFrom: dateFrom,
            DateTo: dateTo,
            MilstoneCountStart: minMembers,
            MilstoneCountEnd: maxMembers,
            IsOverTime: isOverTime,
            Years: years,
            Cities: cities,
            HasVideo: hasVideo,
            Skip: skip,
            Take: take);
    }

    /// <summary>
    /// Uses the same filters as BuildTournamentsQuery, passed by position, but without cities or
    /// paging.
    /// </summary>
    protected SelectTournamentCityAggregatesQuery BuildCityAggregatesQuery()
    {
        var (from, to) = state.GetDateRange();

        MafiaOrganizations[] organizations = [.. state.Organizations];
        Regions[] regions = TournamentCalendarShared.ExpandRegionsForServerFilter(state.Regions);

        string? search = string.IsNullOrWhiteSpace(state.SearchText) ? null : state.SearchText;

        DateTime? dateFrom = from;
        DateTime? dateTo = to;

        int? minMembers = TournamentCalendarShared.GetMembersCountFromFilter(state.ParticipantsMode);
        int? maxMembers = TournamentCalendarShared.GetMembersCountToFilter(state.ParticipantsMode);

        bool? isOverTime = state.TimeMode switch
        {
            TournamentsTimeMode.Past => true,
            TournamentsTimeMode.Upcoming => false,
            _ => null
        };

        int[]? years = state.TimeMode == TournamentsTimeMode.Past && state.SelectedYears.Count > 0
            ? [.. state.SelectedYears]
            : null;

        bool? hasVideo = state.Video switch
        {
            VideoFilter.With => true,
            VideoFilter.Without => false,
            _ => null
        };

        return new SelectTournamentCityAggregatesQuery(
            organizations,
            regions,
            search,
            dateFrom,
            dateTo,
            minMembers,
            maxMembers,
            isOverTime,
            years,
            hasVideo);
    }

    /// <summary>
    /// Builds an unpaged query for one city or for online tournaments. Online mode narrows the
    /// regions to Online only and drops the city. Otherwise the selected regions apply, and the
    /// city is added when one is given.
    /// </summary>
    protected SelectCityTournamentsQuery BuildCityTournamentsQuery(Cities? city, bool isOnline)
    {
        var (from, to) = state.GetDateRange();

        MafiaOrganizations[] organizations = [.. state.Organizations];

        Regions[] regions = isOnline
            ? [Regions.Online]
            : TournamentCalendarShared.ExpandRegionsForServerFilter(state.Regions);

        string? search = string.IsNullOrWhiteSpace(state.SearchText) ? null : state.SearchText;

        DateTime? dateFrom = from;
        DateTime? dateTo = to;

        int? minMembers = TournamentCalendarShared.GetMembersCountFromFilter(state.ParticipantsMode);
        int? maxMembers = TournamentCalendarShared.GetMembersCountToFilter(state.ParticipantsMode);

        bool? isOverTime = state.TimeMode switch
        {
            TournamentsTimeMode.Past => true,
            TournamentsTimeMode.Upcoming => false,
            _ => null
        };

        int[]? years = state.TimeMode == TournamentsTimeMode.Past && state.SelectedYears.Count > 0
            ? [.. state.SelectedYears]
            : null;

        Cities[]? cities = isOnline ? null : city is not null ? [city.Value] : null;

        bool? hasVideo = state.Video switch
        {
            VideoFilter.With => true,
            VideoFilter.Without => false,
            _ => null
        };

        return new SelectCityTournamentsQuery(
            Organizations: organizations,
            Regions: regions,
            SearchText: search,
            DateFrom: dateFrom,
            DateTo: dateTo,
            MilstoneCountStart: minMembers,
            MilstoneCountEnd: maxMembers,
            IsOverTime: isOverTime,
            Years: years,
            Cities: cities,
            HasVideo: hasVideo,
            Skip: null,
            Take: null);
    }

    /// <summary>
    /// By default only an empty first page is retried, and overrides can change this rule.
    /// </summary>
    protected virtual bool ShouldRetryEmptyResult()
    {
        return allTournaments.Count == 0 && state.Page == 0;
    }

    protected virtual Task OnAfterDataLoadedAsync()
    {
        return Task.CompletedTask;
    }

    protected async Task OnPageChanged(int page)
    {
        // The page is written into the URL before loading, so each page change adds a browser
        // history entry.
        state.Page = page;
        await PushUrlAsync();
        await LoadDataInternalAsync();
    }

    protected async Task LoadDataInternalAsync()
    {
        state.IsLoading = true;
        // The render is requested before the await so the loading indicator can show. InvokeAsync
        // runs it on the component's dispatcher.
        await InvokeAsync(StateHasChanged);

        try
        {
            await LoadDataAsync();
        }
        catch (Exception ex)
        {
            // This catches any exception from loading or counting and shows its message. Fields
            // keep whatever values they had reached when the throw happened.
            Snackbar.Add($"Ошибка: {ex.Message}", Severity.Error);
        }
        finally
        {
            // The loading flag is cleared even after a failure, so the page does not stay in the
            // loading state.
            state.IsLoading = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    protected void ApplyClientFilters()
    {
        IEnumerable<MafiaTournamentDto> filtered = allTournaments.AsEnumerable();

        // Upcoming shows the soonest first, and other modes show the most recent first. Ties on
        // date put a larger MembersCount first. Only the rows of the current page are sorted.
        filtered = state.TimeMode == TournamentsTimeMode.Upcoming
            ? filtered.OrderBy(t => t.Date).ThenByDescending(t => t.MembersCount)
            : filtered.OrderByDescending(t => t.Date).ThenByDescending(t => t.MembersCount);

        filteredTournaments = filtered.ToList();
    }

    /// <summary>
    /// Runs the count query for the current state. It is called after each list fetch, including
    /// the retry.
    /// </summary>
    private async Task<int> FetchTotalCountAsync()
    {
        var countQuery = BuildCountQuery();
        return await CountHandler.Handle(countQuery);
    }

    /// <summary>
    /// Uses the same filters as the list query, minus Cities, Skip and Take.
    /// </summary>
    private SelectCityTournamentsCountQuery BuildCountQuery()
    {
        var (from, to) = state.GetDateRange();

        MafiaOrganizations[] organizations = [.. state.Organizations];
        Regions[] regions = TournamentCalendarShared.ExpandRegionsForServerFilter(state.Regions);

        string? search = string.IsNullOrWhiteSpace(state.SearchText) ? null : state.SearchText;

        DateTime? dateFrom = from;
        DateTime? dateTo = to;

        int? minMembers = TournamentCalendarShared.GetMembersCountFromFilter(state.ParticipantsMode);
        int? maxMembers = TournamentCalendarShared.GetMembersCountToFilter(state.ParticipantsMode);

        bool? isOverTime = state.TimeMode switch
        {
            TournamentsTimeMode.Past => true,
            TournamentsTimeMode.Upcoming => false,
            _ => null
        };

        int[]? years = state.TimeMode == TournamentsTimeMode.Past && state.SelectedYears.Count > 0
            ? [.. state.SelectedYears]
            : null;

        bool? hasVideo = state.Video switch
        {
            VideoFilter.With => true,
            VideoFilter.Without => false,
            _ => null
        };

        return new SelectCityTournamentsCountQuery(
            Organizations: organizations,
            Regions: regions,
            SearchText: search,
            DateFrom: dateFrom,
            DateTo: dateTo,
            MilstoneCountStart: minMembers,
            MilstoneCountEnd: maxMembers,
            IsOverTime: isOverTime,
            Years: years,
            HasVideo: hasVideo);
    }

    protected async Task ApplyFilters()
    {
        // A filter change restarts at page 0 and clears the selected city, because the old page
        // and city may not fit the new filters.
        state.Page = 0;
        state.SelectedCity = null;
        await PushUrlAsync();
        await LoadDataInternalAsync();
    }

    protected async Task RedirectToDefaultAsync()
    {
        state = TournamentsNewState.CreateDefault();
        // Produces BaseUri followed by "tournaments". BaseUri already ends with a slash. The URL
        // has no query string, so the next parse gets default filters.
        NavManager.NavigateTo(NavManager.BaseUri + "/tournaments".TrimStart('/'), forceLoad: false, replace: false);
    }

    protected async Task PushUrlAsync()
    {
        // Serialises the whole state into the tournaments URL. With replace set to false, each
        // push adds a history entry.
        var url = TournamentsNewUrlState.BuildUrl(NavManager.BaseUri + "/tournaments".TrimStart('/'), state);
        NavManager.NavigateTo(url, forceLoad: false, replace: false);
    }

    protected async Task OnTournamentClicked(MafiaTournamentDto tournament)
    {
        // The dialog receives the tournament plus admin and login flags, both computed from
        // CurrentUser at click time.
        var parameters = new DialogParameters<TournamentViewDialog>
        {
            { x => x.Tournament, tournament },
            { x => x.IsAdmin, IsAdminUser },
            { x => x.LoggedIn, IsLoggedIn }
        };

        await DialogService.ShowAsync<TournamentViewDialog>(tournament.Name, parameters);
    }
}
