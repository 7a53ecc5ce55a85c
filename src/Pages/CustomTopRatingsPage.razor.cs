/*
 * Shows saved custom top ratings at /custom-top-ratings. On initialization it loads every entry
 * once through the injected query handler into a list, which an optional category selection
 * narrows for display. Each card's chips and organization names come from the entry's stored
 * query. Opening an entry, or confirming the create dialog, navigates to a view URL built from
 * that query. The isLoading and loadError fields track the single load call.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.CustomTopRatings;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.CustomTopRatings;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/custom-top-ratings")]
public partial class CustomTopRatingsPage : BaseViewPage
{
    /// <summary>
    /// This handler is the page's only data source and is called once for each LoadAsync.
    /// </summary>
    [Inject] private IBrowserQueryHandler<SelectCustomTopRatingsQuery, SelectCustomTopRatingsQueryResult> SelectCustomTopRatingsQueryHandler { get; set; } = null!;

    private readonly List<CustomTopRatingListItemDto> items = [];
    private readonly CustomTopRatingCategory[] categories =
    [
        CustomTopRatingCategory.Red,
        CustomTopRatingCategory.Black,
        CustomTopRatingCategory.Tournament,
        CustomTopRatingCategory.Universal,
    ];

    private bool isLoading = true;
    private string? loadError;
    /// <summary>
    /// Null means no filter, so FilteredItems yields the whole list.
    /// </summary>
    private CustomTopRatingCategory? selectedCategoryFilter;

    protected override string PageTitle => "Кастомные ТОП-рейтинги";
    private int TotalRatingCount => items.Count;
    /// <summary>
    /// Re-runs the filter on each access because FilteredItems is a lazy query.
    /// </summary>
    private int FilteredItemCount => FilteredItems.Count();

    /// <summary>
    /// With the selection set to Red, only items whose Category is Red pass, and with null every
    /// item passes.
    /// </summary>
    private IEnumerable<CustomTopRatingListItemDto> FilteredItems =>
        selectedCategoryFilter is not null
            ? items.Where(v => v.Category == selectedCategoryFilter)
            : items;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        // The error is reset before the call so a successful retry hides an earlier message.
        isLoading = true;
        loadError = null;

        try
        {
            var response = await SelectCustomTopRatingsQueryHandler.Handle(
                new SelectCustomTopRatingsQuery());
            // The list is cleared only after the handler returns, so a failed call keeps the
            // previously loaded items.
            items.Clear();
            // A null response or null Items leaves the list empty rather than throwing.
            items.AddRange(response?.Items ?? []);
        }
        catch (Exception ex)
        {
            loadError = $"Не удалось загрузить список рейтингов: {ex.Message}";
        }
        finally
        {
            // The finally block lowers the loading flag on both success and failure.
            isLoading = false;
        }
    }

    private async Task OpenCreateDialogAsync()
    {
        var parameters = new DialogParameters
        {
            { nameof(CustomTopRatingCreateDialog.DialogTitle), "Создать" }
        };
        var options = new DialogOptions
        {
            FullWidth = true,
            MaxWidth = MaxWidth.Large,
            CloseButton = true,
            CloseOnEscapeKey = true,
            BackdropClick = false
        };
        var dialog = await DialogService.ShowAsync<CustomTopRatingCreateDialog>("Создать", parameters, options);
        var result = await dialog.Result;

        // A closed or cancelled dialog ends here without navigating.
        if (result is null || result.Canceled)
        {
            return;
        }

        // Navigation happens only when the dialog returns a CustomTopRatingQuery, and any other
        // data is ignored.
        if (result.Data is CustomTopRatingQuery ratingQuery)
        {
            NavManager.NavigateTo(PageRoutes.BuildCustomTopRatingViewUrl(ratingQuery));
        }
    }

    private void OpenRating(CustomTopRatingListItemDto item)
    {
        // An entry without a stored query cannot build a view URL, so the click does nothing.
        if (item.Query is null)
        {
            return;
        }

        NavManager.NavigateTo(PageRoutes.BuildCustomTopRatingViewUrl(item.Query));
    }

    private string GetCategoryTitle(CustomTopRatingCategory category)
        => CustomTopRatingCatalog.GetCategoryLabel(category);

    /// <summary>
    /// Tournament has no arm of its own and falls to the default, getting the same class as
    /// Universal.
    /// </summary>
    private string GetCategoryCardClass(CustomTopRatingCategory category) => category switch
    {
        CustomTopRatingCategory.Red => "custom-top-rating-card--red",
        CustomTopRatingCategory.Black => "custom-top-rating-card--black",
        CustomTopRatingCategory.Universal => "custom-top-rating-card--universal",
        _ => "custom-top-rating-card--universal",
    };

    /// <summary>
    /// The chip is active when its category equals the current selection, so passing null marks the
    /// all-categories chip while no filter is set.
    /// </summary>
    private string GetFilterChipClass(CustomTopRatingCategory? category) =>
        selectedCategoryFilter == category
            ? "custom-top-ratings-filter-chip custom-top-ratings-filter-chip--active"
            : "custom-top-ratings-filter-chip";

    private CardFilters SelectCardFilters(CustomTopRatingListItemDto item)
    {
        if (item.Query is null)
        {
            // An entry without a query yields a card with no chips and no organization names.
            return new CardFilters([], []);
        }

        // These four chips are always present, in this order, and the tournament chips after them
        // are optional.
        var chips = new List<string>
        {
            GetDateRangeTitle(item.Query),
            CustomTopRatingCatalog.BuildGamesLimitChipTitle(item.Query),
            GetOnlineTitle(item.Query.Online),
            GetGamesStatusesTitle(item.Query.GamesStatuses),
        };

        var tournamentRolesChipTitle = CustomTopRatingCatalog.BuildTournamentRolesChipTitle(item.Query);
        // A blank title means the query has nothing to show for tournament roles, so no chip is
        // added.
        if (!string.IsNullOrWhiteSpace(tournamentRolesChipTitle))
        {
            chips.Add(tournamentRolesChipTitle);
        }

        var tournamentCardChipTitle = CustomTopRatingCatalog.BuildTournamentCardResultChipTitle(item.Query);
        if (!string.IsNullOrWhiteSpace(tournamentCardChipTitle))
        {
            chips.Add(tournamentCardChipTitle);
        }

        return new CardFilters(chips, SelectOrganizationNames(item.Query.Organizations));
    }

    /// <summary>
    /// Both dates use day.month.year format, joined by a spaced hyphen.
    /// </summary>
    private string GetDateRangeTitle(CustomTopRatingQuery ratingQuery) =>
        $"{ratingQuery.DateFrom:dd.MM.yyyy} - {ratingQuery.DateTo:dd.MM.yyyy}";

    private IReadOnlyList<string> SelectOrganizationNames(IReadOnlyCollection<MafiaOrganizations> organizations)
    {
        // Unset is dropped and the rest show their enum names, and if none remain a single
        // all-organizations label is returned.
        var organizationNames = organizations
            .Where(v => v != MafiaOrganizations.Unset)
            .Select(v => v.ToString())
            .ToArray();

        return organizationNames.Length > 0
            ? organizationNames
            : ["Все организации"];
    }

    /// <summary>
    /// Null means online and offline games are both included.
    /// </summary>
    private string GetOnlineTitle(bool? onlineValue) => onlineValue switch
    {
        true => "Только онлайн",
        false => "Только оффлайн",
        _ => "Онлайн и оффлайн",
    };

    private string GetGamesStatusesTitle(IReadOnlyCollection<GamesStatus> statuses)
    {
        // An empty selection gets a fixed label, and otherwise the status titles are joined with
        // commas.
        return statuses.Count == 0
            ? "Не выбраны"
            : string.Join(", ", statuses.Select(status => status.GetTitle()));
    }

    private readonly record struct CardFilters(
        IReadOnlyList<string> Chips,
        IReadOnlyList<string> OrganizationNames);
}
