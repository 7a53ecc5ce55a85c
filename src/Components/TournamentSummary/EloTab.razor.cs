/*
 * Code-behind for a tab that lists each tournament participant's Elo before and after the
 * tournament, with client-side search and sorting. The rows come from one of two places. If the
 * parent passes EloRatings or EloLoading, the tab shows that data. Otherwise it loads rows itself
 * through the injected query handler whenever the tournament or the selected Elo type changes. A
 * new Elo type goes to the parent if the parent is listening for it, and is otherwise loaded here.
 * Every render reads FilteredEloRatings, which filters by SearchText and then sorts by the local
 * column state.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentSummary;

public partial class EloTab
{
    [Inject]
    private IBrowserQueryHandler<SelectTournamentParticipantsEloQuery, SelectTournamentParticipantsEloQueryResult> SelectTournamentParticipantsEloQueryHandler { get; set; } = null!;

    [Parameter]
    public EventCallback<string> SearchTextChanged { get; set; }

    [Parameter]
    public TournamentSummaryDto TournamentSummary { get; set; } = null!;

    [Parameter]
    public int TournamentId { get; set; }

    [Parameter]
    public MafiaEloType? SelectedEloType { get; set; }

    [Parameter]
    public EventCallback<MafiaEloType> SelectedEloTypeChanged { get; set; }

    [Parameter]
    public List<EloRatingByTournamentDto>? EloRatings { get; set; }

    [Parameter]
    public bool? EloLoading { get; set; }

    /// <summary>
    /// Setting either EloRatings or EloLoading hands the ratings to the parent. In that case
    /// OnParametersSetAsync never calls the query handler.
    /// </summary>
    private bool UsesExternalRatingsState => EloRatings != null || EloLoading != null;

    /// <summary>
    /// The parent's flag wins whenever it is non-null; otherwise the internal flag set by
    /// LoadEloRatings is used.
    /// </summary>
    private bool IsLoading => EloLoading ?? eloLoading;

    [Parameter]
    public string SearchText { get; set; } = string.Empty;

    /// <summary>
    /// Elo2 is the type used until the parent supplies SelectedEloType.
    /// </summary>
    private MafiaEloType selectedEloType = MafiaEloType.Elo2;
    private List<EloRatingByTournamentDto>? eloRatings;
    private bool eloLoading;
    /// <summary>
    /// These start as null and 0, so the first parameter pass with a nonzero TournamentId always
    /// counts as changed and triggers a load.
    /// </summary>
    private MafiaEloType? lastLoadedEloType;
    private int lastLoadedTournamentId;

    // Local-only sorting state
    private string sortColumn = "Place";
    private bool sortAscending = true;

    protected override void OnParametersSet()
    {
        if (SelectedEloType.HasValue)
        {
            selectedEloType = SelectedEloType.Value;
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // This runs after OnParametersSet, so the comparison sees the Elo type the parent has just
        // passed in.
        if (!UsesExternalRatingsState && ShouldLoadEloRatings())
        {
            await LoadEloRatings();
        }
    }

    private bool ShouldLoadEloRatings()
    {
        // Reload when: first time (never loaded), different tournament, or EloType changed
        return TournamentId != 0 && (lastLoadedTournamentId != TournamentId || lastLoadedEloType != selectedEloType);
    }

    private async Task OnEloTypeChanged(MafiaEloType eloType)
    {
        // The chosen type is first mapped through GetElo2Counterpart, falling back to the type
        // itself when that returns null.
        var baseEloType = eloType.GetElo2Counterpart() ?? eloType;
        await ApplySelectedEloType(baseEloType);
    }

    private async Task ApplySelectedEloType(MafiaEloType eloType)
    {
        selectedEloType = eloType;

        if (SelectedEloTypeChanged.HasDelegate)
        {
            await SelectedEloTypeChanged.InvokeAsync(eloType);
            // Nothing is loaded here. Loading is left to the next parameter pass, which reloads
            // when the selected type differs from the last loaded one.
            return;
        }

        await LoadEloRatings();
    }

    private async Task LoadEloRatings()
    {
        if (TournamentId == 0)
        {
            return;
        }

        eloLoading = true;
        // The component renders before the await so that the loading state shows while the query
        // runs.
        StateHasChanged();

        try
        {
            var query = new SelectTournamentParticipantsEloQuery(
                TournamentId: TournamentId,
                EloType: selectedEloType,
                RoleIds: null,
                Region: null
            );

            var result = await SelectTournamentParticipantsEloQueryHandler.Handle(query);
            // A null result becomes an empty list, so the table shows no rows rather than staying
            // unloaded.
            eloRatings = result?.EloRatings ?? new List<EloRatingByTournamentDto>();
            lastLoadedTournamentId = TournamentId;
            lastLoadedEloType = selectedEloType;
        }
        catch
        {
            // On failure the last-loaded markers are not updated, so the next parameter pass tries
            // the load again. ActiveEloRatings falls back to an empty list.
            eloRatings = null;
        }
        finally
        {
            eloLoading = false;
            StateHasChanged();
        }
    }

    private List<EloRatingByTournamentDto> ActiveEloRatings => EloRatings ?? eloRatings ?? new();

    private MafiaEloType BaseEloType => selectedEloType.GetBaseOrDefault();

    private IEnumerable<EloRatingByTournamentDto> FilteredEloRatings
    {
        get
        {
            IEnumerable<EloRatingByTournamentDto> result;

            // Search filter (client-side)
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // Rows with no player or no name are dropped while a search is active. A search of
                // only whitespace shows every row.
                result = ActiveEloRatings.Where(r =>
                    (r.PlayerInfo?.Name?.Contains(SearchText, StringComparison.OrdinalIgnoreCase) ?? false)
                );
            }
            else
            {
                result = ActiveEloRatings;
            }

            return ApplySorting(result);
        }
    }

    /// <summary>
    /// A diff of zero gets no class, so the text keeps its default styling.
    /// </summary>
    private string GetEloDiffClass(decimal diff) => diff > 0 ? "ts-elo-positive" : diff < 0 ? "ts-elo-negative" : "";

    private void SetSortColumn(string column)
    {
        if (sortColumn == column)
        {
            // Clicking the same header again flips the direction. For example, clicking EloDiff
            // twice sorts ascending, then descending.
            sortAscending = !sortAscending;
        }
        else
        {
            sortColumn = column;
            sortAscending = true;
        }
        StateHasChanged();
    }

    private IEnumerable<EloRatingByTournamentDto> ApplySorting(IEnumerable<EloRatingByTournamentDto> items)
    {
        return sortAscending
            ? items.OrderBy(GetSortKey)
            : items.OrderByDescending(GetSortKey);
    }

    /// <summary>
    /// Keys are boxed as object, but a given column always yields keys of one type, so the default
    /// comparer can order them. An unknown column name sorts by Place.
    /// </summary>
    private object GetSortKey(EloRatingByTournamentDto r) => sortColumn switch
    {
        "Place" => r.Place,
        "Player" => r.PlayerInfo?.Name ?? "",
        "EloBefore" => r.EloBefore,
        "EloAfter" => r.EloAfter,
        "EloDiff" => r.EloDiff,
        _ => r.Place
    };

    private Task OnSearchTextChanged(ChangeEventArgs e)
    {
        // A null event value becomes an empty string, which clears the filter.
        SearchText = e.Value?.ToString() ?? string.Empty;
        return SearchTextChanged.InvokeAsync(SearchText);
    }
}
