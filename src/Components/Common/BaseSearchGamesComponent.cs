/*
 * Base for game-search pages. It holds the filter properties, detects when they have changed and
 * builds a SelectGamesQuery from them. SearchGames needs an "email" key in local storage and a
 * passing ValidateFilters before it queries. It sets Loading around the request and restarts
 * paging at offset 0 after a filter change. It also marks duplicate games as replays, then fetches
 * the total count by posting the same filter with zero offset and count.
 */
using Blazored.LocalStorage;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Data;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Components.Common;

public partial class BaseSearchGamesComponent : BaseViewComponent
{
    /// <summary>
    /// True only while SearchGames is querying. It is cleared in its finally block.
    /// </summary>
    protected bool Loading;
    private int lastTotalCount;

    /// <summary>
    /// Set at once by the OnlineFilter and WithVideoFilter setters and by IsFilterChanged. It is
    /// cleared only inside SearchGames once a search uses it.
    /// </summary>
    public bool FilterChanged;
    private bool? onlineFilter = null;
    private bool withVideoFitler = false;
    /// <summary>
    /// The last* fields are snapshots taken when IsFilterChanged last detected a difference, and
    /// the next call compares against them.
    /// </summary>
    private int lastRatingFilter;
    private string lastFilterRange;
    private IEnumerable<MafiaOrganizations> lastOrganizationsFilter = [];
    private int? lastRefereeFilter;

    [Parameter] public string? CurrentUserEmail { get; set; }
    [Inject] private IBrowserQueryHandler<SelectGamesQuery, SelectGamesQueryResult> SelectGamesQueryHandler { get; set; }
    [Inject] private ILocalStorageService LocalStorageService { get; set; }
    [Inject] private NavigationManager NavigationManagerService { get; set; }

    protected ILocalStorageService LocalStorage => LocalStorageService;
    protected virtual string PageName => string.Empty;

    /// <summary>
    /// Subclass hook. Returning false makes SearchGames return an empty result without any query.
    /// </summary>
    protected virtual bool ValidateFilters() => true;

    /// <summary>
    /// Keeps a literal &lt;0&gt; in place of the tournament id.
    /// </summary>
    protected string TournamentUrlTemplate
        => NavManager.BaseUri + "tournament?TournamentId=<0>";
    protected string GameVideoUrlTemplate
        => NavigationManagerService.BaseUri + "gameVideo?gameVideoId=<0>";

    public bool? OnlineFilter
    {
        get => onlineFilter;
        set
        {
            // Assigning the same value does not mark the filter as changed.
            if (value != onlineFilter)
            {
                onlineFilter = value;
                FilterChanged = true;
            }
        }
    }
    public bool WithVideoFilter
    {
        get => withVideoFitler;
        set
        {
            if (value != withVideoFitler)
            {
                withVideoFitler = value;
                FilterChanged = true;
            }
        }
    }
    public int RatingFilter { get; set; }
    public DateRange FilterRange { get; set; } = new();
    public IEnumerable<MafiaOrganizations> OrganizationsFilter { get; set; } = [];
    public int? RefereeFilter { get; set; }
    /// <summary>
    /// Compares range (as an ISO date string), organizations (order-sensitive), rating and referee
    /// against the snapshots, and refreshes the snapshots on any difference. Online and video are
    /// not compared here because their setters already raise FilterChanged.
    /// </summary>
    protected virtual bool IsFilterChanged()
    {
        if (FilterRange.ToIsoDateString() != lastFilterRange
            || !OrganizationsFilter.SequenceEqual(lastOrganizationsFilter) 
            || RatingFilter != lastRatingFilter
            || RefereeFilter != lastRefereeFilter)
        {
            FilterChanged = true;

            lastFilterRange = FilterRange.ToIsoDateString();
            lastRatingFilter = RatingFilter;
            lastOrganizationsFilter = [.. OrganizationsFilter];
            lastRefereeFilter = RefereeFilter;
        }

        return FilterChanged;
    }
    /// <summary>
    /// WithVideo false and RatingFilter 0 become null, meaning no limit. A rating of 3 is sent as
    /// (byte?)3.
    /// </summary>
    protected virtual SelectGamesQuery BuildDtoFilter(int skip, int take)
        => new()
        {
            OnlineFilter = OnlineFilter,
            WithVideo = WithVideoFilter == true ? true : null,
            Organizations = [.. OrganizationsFilter],
            From = FilterRange.Start,
            To = FilterRange.End,
            RefereeFilter = RefereeFilter,
            RatingFilter = RatingFilter != 0 ? (byte?)RatingFilter : null,
            Offset = skip,
            Count = take
        };

    /// <summary>
    /// The third tuple item is true when the filter changed and skip was forced to 0, so the caller
    /// can reset its pager.
    /// </summary>
    protected async Task<(List<MafiaGameDto> Games, int TotalGamesCount, bool FilterToDefault)> SearchGames(int skip, int take)
    {
        var isFilterChanged = false;

        // Returns before Loading is set, so no loading state shows while unauthorized.
        if (!await LocalStorage.ContainKeyAsync("email"))
        {
            Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Warning);

            return (new(), 0, isFilterChanged);
        }

        if (!ValidateFilters())
        {
            return (new(), 0, isFilterChanged);
        }

        Loading = true;
        StateHasChanged();

        try
        {
            if (IsFilterChanged())
            {
                isFilterChanged = true;

                // Cleared here because the snapshots are already updated, so the next call with
                // unchanged filters keeps the requested page.
                FilterChanged = false;
                skip = 0;
            }

            var filter = BuildDtoFilter(skip, take);

            var selectGamesQueryResult = await SelectGamesQueryHandler.Handle(filter);
            // A null query result gives an empty list.
            var resultList = selectGamesQueryResult?.Games.ToList() ?? [];

            // Mark the latest of duplicated games as replay
            foreach (var g in resultList.GroupBy(v => new { v.TournamentUrl, v.TableNumber, v.GameNumber }).Where(v => v.Count() > 1))
            {
                // Latest means the highest Id in its group of tournament URL, table and game
                // number. For Ids 10 and 14 with the same key, only 14 gets Replay set.
                g.OrderBy(v => v.Id).Last().Replay = true;
            }

            // Offset 0 and count 0 with the same filters make the total independent of the current
            // page.
            var list = await HttpClient.PostAsJsonAsync("/api/games_select_count_by_filter", BuildDtoFilter(0, 0));
            lastTotalCount = await list.Content.ReadFromJsonAsync<int>();

            return (resultList, lastTotalCount, isFilterChanged);
        }
        finally
        {
            // Runs even when a request throws, so the loading state is always cleared. The
            // exception still reaches the caller.
            Loading = false;
            StateHasChanged();
        }
    }
}
