/*
 * Drives a filterable, server-paged tournament grid whose filter state lives in properties that
 * mirror the page URL. On startup it restores filters from the URL query, loads the selectable
 * years and then selects all of them. Each filter setter marks the filter as changed and rewrites
 * the URL through TournamentsUrlParametersInitializer, so the query string and the fields stay in
 * step. The grid calls ServerData, which posts the filters with a page offset. Only after a filter
 * change does it also fetch the total count, which it caches for later pages. Admins can flip a
 * tournament's cancelled state in place.
 */
using System.Collections;
using System.Net;
using System.Net.Http.Json;

using Blazored.LocalStorage;

using CalnoLix.EloFormulas;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;

using MudBlazor;

namespace CalnoLix.WebUI.Components.Tournaments;

public partial class BaseTournamentsComponent : BaseViewComponent
{
  protected MudToggleGroup<int> yearsToggleGroup;

  /// <summary>
  /// Sorted ascending in OnInitializedAsync; it stays empty until the years request finishes.
  /// </summary>
  protected IEnumerable<int> AllYearsAvailable { get; set; } = new List<int>();

  private IEnumerable<int> yearsFilter = new List<int>();
  /// <summary>
  /// Each filter setter below follows the same pattern: it stores the value, then marks
  /// filterChanged so the next grid load restarts at page 0 and recounts, then pushes the new state
  /// into the URL.
  /// </summary>
  public IEnumerable<int> YearsFilter
  {
    get => yearsFilter;
    set
    {
      yearsFilter = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }
  private string? nameFilter;

  public string? NameFilter
  {
    get => nameFilter;
    set
    {
      nameFilter = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  private bool? playlistAssigned;

  public bool? PlaylistAssigned
  {
    get => playlistAssigned;
    set
    {
      playlistAssigned = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  private bool? past;

  public bool? Past
  {
    get => past;
    set
    {
      past = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  private IEnumerable<MafiaOrganizations> organizationsFilter = ConstantSQLs.AllOrganizationsList;

  public IEnumerable<MafiaOrganizations> OrganizationsFilter
  {
    get => organizationsFilter;
    set
    {
      organizationsFilter = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  /// <summary>
  /// Default region selection; unlike most filters it is neither written to nor read from the URL.
  /// </summary>
  private IEnumerable<Regions> regionsFilter = [Regions.Moscow, Regions.Spb,
    Regions.Bsp,
    Regions.Belarus, Regions.Samara, Regions.Kazakhstan, Regions.KrasnoyarskKrai, Regions.None];

  public IEnumerable<Regions> RegionsFilter
  {
    get => regionsFilter;
    set
    {
      regionsFilter = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  private int? membersCountFromFilter;

  public int? MembersCountFromFilter
  {
    get => membersCountFromFilter;
    set
    {
      membersCountFromFilter = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  private int? membersCountToFilter;

  public int? MembersCountToFilter
  {
    get => membersCountToFilter;
    set
    {
      membersCountToFilter = value;
      filterChanged = true;
      RefreshUrlContent();
    }
  }

  /// <summary>
  /// Total from the last count request, reused for paging while the filters stay unchanged.
  /// </summary>
  private int lastTotalCount;
  /// <summary>
  /// Starts true so the first grid load fetches a count.
  /// </summary>
  private bool filterChanged = true;
  protected MudDataGrid<MafiaTournamentDto> dataGrid;

  /// <summary>
  /// The literal &lt;0&gt; is left in the query where the tournament id value goes.
  /// </summary>
  protected string TournamentUrlTemplate => this.NavManager.BaseUri + "tournament?TournamentId=<0>";

  protected override async Task OnInitializedAsync()
  {
    await base.OnInitializedAsync();
    // Runs before the years load, so URL values pass through the setters, and each of them
    // rewrites the URL.
    TournamentsUrlParametersInitializer.InitUrlParams(this, NavManager.Uri);

    var years = await HttpClient.GetFromJsonAsync<IEnumerable<int>>("/api/tournaments_select_years");
    AllYearsAvailable = years.OrderBy(v => v);
    StateHasChanged();
    // Replaces any years taken from the URL with every available year, and the setter marks the
    // filter as changed.
    YearsFilter = AllYearsAvailable;
    StateHasChanged();
  }

  protected async Task Search()
  {
    // Resets to the first page before reloading, so a new search does not start in the middle of
    // the list.
    dataGrid.CurrentPage = 0;
    await dataGrid.ReloadServerData();
  }

  protected async Task SearchFieldOnEnterExecute(KeyboardEventArgs args)
  {
    // Enter with an empty name box does nothing.
    if (args.Key == "Enter" && !string.IsNullOrEmpty(NameFilter))
    {
      await Search();
    }
  }

  protected async Task<GridData<MafiaTournamentDto>> ServerData(GridState<MafiaTournamentDto> arg)
  {
    // After a filter change the requested page is forced to 0, since the old page index may lie
    // beyond the new result set.
    if (filterChanged)
    {
      arg.Page = 0;
    }
    // The offset is page times page size; for example, page 2 with size 20 skips 40 rows.
    var request = SelectTournamentsFilterDto.CreateDefaultForGrid(
      NameFilter,
      PlaylistAssigned,
      Past,
      YearsFilter.ToArray(),
      OrganizationsFilter.ToArray(),
      MembersCountFromFilter,
      MembersCountToFilter,
      arg.Page * arg.PageSize,
      arg.PageSize,
      null,
      RegionsFilter.ToArray()
    );
    // Url is taken out of this request's IgnoreFields; the count request below keeps the default
    // list.
    request.IgnoreFields.Remove("Url");
    var response = await HttpClient.PostAsJsonAsync("/api/tournaments_select_all_filter", request);

    // On any non-OK status the user sees the reason phrase and any response body, and the grid
    // shows an empty page with a zero total.
    if (response.StatusCode != HttpStatusCode.OK)
    {
      var content = await response.Content.ReadAsStringAsync();
      Snackbar.Add("Ошибка при загрузке данных:" + response.ReasonPhrase, Severity.Error);
      if (!string.IsNullOrEmpty(content))
      {
        Snackbar.Add(content, Severity.Error, options => options.VisibleStateDuration = 10000);
      }

      return new GridData<MafiaTournamentDto>() { Items = new List<MafiaTournamentDto>(), TotalItems = 0 };
    }
    
    var result = (await response.Content.ReadFromJsonAsync<List<MafiaTournamentDto>>())!;

    // The count request uses the same filters with no offset or limit, and it runs only when the
    // filters changed; later pages reuse the cached total.
    if (filterChanged)
    {
      var lastTotalCount = (await (await HttpClient.PostAsJsonAsync("/api/tournaments_select_count_filter",
        SelectTournamentsFilterDto.CreateDefaultForGrid(
          NameFilter,
          PlaylistAssigned,
          Past,
          YearsFilter.ToArray(),
          OrganizationsFilter.ToArray(),
          MembersCountFromFilter,
          MembersCountToFilter,
          null,
          null,
          null,
          RegionsFilter.ToArray()
        ))).Content.ReadFromJsonAsync<int>())!;
      this.lastTotalCount = lastTotalCount;
      this.filterChanged = false;
      return new GridData<MafiaTournamentDto>() { Items = result, TotalItems = this.lastTotalCount };
    }
    

    return new GridData<MafiaTournamentDto>() { Items = result, TotalItems = this.lastTotalCount };
  }

  /// <summary>
  /// Targets the tournaments_old page; forceLoad and replace are both false, so the page is not
  /// reloaded and each change adds a history entry.
  /// </summary>
  protected void RefreshUrlContent()
  {
    var baseUrl = NavManager.BaseUri;
    var url = TournamentsUrlParametersInitializer.GetUrlString(this, baseUrl + "tournaments_old");
    NavManager.NavigateTo(url, false, false);
  }

  public async Task SetCanceledForTournament(MafiaTournamentDto tournament)
  {
    // Non-admins return silently without sending a request.
    if (!IsAdmin) return;

    // Sends only the id and the toggled state: null or false becomes true, and true becomes false.
    // HardCanceled is given the same value.
    var tournamentContainer = new MafiaTournamentDto()
    {
      Id = tournament.Id,
      Canceled = tournament.Canceled == null ? true : !tournament.Canceled,
      HardCanceled = tournament.Canceled == null ? true : !tournament.Canceled
    };
    var response =
      await HttpClient.PostAsJsonAsync("/api/tournaments_set_canceled_by_id", tournamentContainer);

    if (response.StatusCode != HttpStatusCode.OK)
    {
      var content = await response.Content.ReadAsStringAsync();
      Snackbar.Add("Ошибка при обновлении данных:" + response.ReasonPhrase, Severity.Error);
      if (!string.IsNullOrEmpty(content))
      {
        Snackbar.Add(content, Severity.Error, options => options.VisibleStateDuration = 10000);
      }
    }
    else
    {
      // The grid row is updated only after the server has accepted the change.
      tournament.Canceled = tournamentContainer.Canceled;
      tournament.HardCanceled = tournamentContainer.HardCanceled;
      Snackbar.Add("Данные успешно обновлены", Severity.Success);
    }
    StateHasChanged();
  }
}
