/*
 * Runs a paged search of the video archive. On start it sets a default date range, waits for auth
 * headers, reads filter values from the current URL and then loads the current page. Adding or
 * removing players and changing pages mark the filter as changed and rewrite the URL through the
 * shared parameter initializer. OnPageChanged turns CurrentPage and PageSize into an offset, calls
 * SearchGames, stores the videos and counts, and goes back to page one when the search fell back
 * to default filters.
 */
using CalnoLix.Utils;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.VideoArchive;

/// <inheritdoc />
public partial class BaseVideoArchiveComponent: BaseSearchGamesComponent
{
    private int? LastTournamentId { get; set; }

    public int? TournamentId { get; set; }

    public bool PlayerLoading { get; set; }

    private bool? LastViewed { get; set; }

    public bool? Viewed { get; set; }

    public List<MafiaPlayerInfoDto> PlayersToFilter { get; set; } = [];

    protected int TotalPagesCount;
    protected int TotalGamesCount;

    protected List<MafiaGameDto> PagedVideos = [];

    private int lastCurrentPage = 1;
    public int CurrentPage { get; set; } = 1;

    protected int PageSize = 12;

    private readonly VideosUrlParametersInitializer urlParametersInitializer = new VideosUrlParametersInitializer();

    protected bool RolesVisible { get; set; }

    protected override string PageName => "videos";

    protected override bool ValidateFilters()
    {
        return true;
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The default range runs from the start of the month six months ago to the end of this
        // month, and is set before the URL parameters are read.
        FilterRange.Start = DateTime.Now.AddMonths(-6).StartOfMonth();
        FilterRange.End = DateTime.Now.EndOfMonth();

        // The first search below is sent only after auth headers are available.
        await this.WaitForAuthHeadersAsync();

        await urlParametersInitializer.InitUrlParams(this, NavManager.Uri);
        await OnPageChanged(this.CurrentPage);
    }

    public void AddPlayerToFilter(MafiaPlayerInfoDto? playerInfo = null)
    {
        if (playerInfo == null)
            return;

        this.PlayersToFilter.Add(playerInfo);

        // Duplicates are removed by Name and the first entry is kept, so adding a player whose
        // name is already listed leaves the list unchanged.
        this.PlayersToFilter = this.PlayersToFilter
            .GroupBy(x => x.Name)
            .Select(g => g.First())
            .ToList();

        RefreshUrlContent();
        FilterChanged = true;
        StateHasChanged();
    }

    public void RemovePlayerFromFilter(MafiaPlayerInfoDto? playerInfo = null)
    {
        // A null argument clears every player, and on this path the URL is not rewritten.
        if (playerInfo == null)
        {
            this.PlayersToFilter.Clear();
            FilterChanged = true;
            return;
        }

        // Players are removed by Id, while adding checks for duplicates by Name.
        this.PlayersToFilter = this.PlayersToFilter.Where(x => x.Id != playerInfo.Id).ToList();
        RefreshUrlContent();
        FilterChanged = true;
    }

    protected void OnTournamentSelected(MafiaTournamentDto mafiaTournamentDto)
    {
        if (mafiaTournamentDto != null)
        {
            this.FilterRange = new DateRange
            {
                Start = mafiaTournamentDto.Date,
                End = DateTime.Today
            };
            this.TournamentId = mafiaTournamentDto.Id;
        }
        else
        {
            // Clearing the tournament leaves the current date range as it is.
            this.TournamentId = null;
        }
    }

    /// <summary>
    /// Returns false and records the page when only the page changed; otherwise returns true. For
    /// example, with last page 1 and CurrentPage 3 it returns false, and a second call then returns
    /// true.
    /// </summary>
    protected override bool IsFilterChanged()
    {
        if (lastCurrentPage != CurrentPage)
        {
            FilterChanged = false;
            lastCurrentPage = CurrentPage;
        }
        else
        {
            FilterChanged = true;
        }
        return this.FilterChanged;
    }

    protected async Task OnPageChanged()
    {
        await OnPageChanged(CurrentPage);
    }

    protected async Task OnPageChanged(int page)
    {
        // The search is skipped only when the page is unchanged, videos are loaded and
        // IsFilterChanged reports false; that check runs last and updates lastCurrentPage.
        if (page == CurrentPage && PagedVideos.Any() && !IsFilterChanged())
        {
            StateHasChanged();
            return;
        }

        CurrentPage = page;
        // For page 3 with PageSize 12 the offset is 24.
        var offset = (CurrentPage - 1) * PageSize;

        var result = await SearchGames(offset, PageSize);
        PagedVideos = result.Games;
        TotalGamesCount = result.TotalGamesCount;
        // 25 games at 12 per page gives 3 pages.
        this.TotalPagesCount = (int)Math.Ceiling((double)result.TotalGamesCount / PageSize);

        if (result.FilterToDefault)
        {
            // The search fell back to default filters, so paging restarts at the first page, and
            // the page last seen moves with it so the next search or page turn is told apart.
            this.CurrentPage = 1;
            lastCurrentPage = 1;
        }

        RefreshUrlContent();

        StateHasChanged();
    }

    protected void RefreshUrlContent()
    {
        var uri = urlParametersInitializer.GetUrlString(this, NavManager.BaseUri + this.PageName);
        NavManager.NavigateTo(uri, false);
    }
}
