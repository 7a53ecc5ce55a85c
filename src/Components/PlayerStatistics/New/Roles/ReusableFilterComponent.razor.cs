/*
 * Holds organization, online, date-range and game-status filters and sends them to the parent
 * through FilterChanged only when the refresh action runs. Change handlers store the new value,
 * set filterChanged and re-render. OnRefreshClicked sends the current values and clears the flag.
 * Game statuses are limited to the two in supportedStatuses, both on parameter set and on user
 * change, and an empty result falls back to both. Edits and refreshes are ignored while
 * IsFilterExecuting is true.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

public partial class ReusableFilterComponent : BaseViewComponent
{
    /// <summary>
    /// Whitelist and fallback for game statuses, and the initial content of selectedStatuses.
    /// </summary>
    private static readonly GamesStatus[] supportedStatuses =
    [
        GamesStatus.Русская,
        GamesStatus.Американская
    ];

    [Parameter]
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = ConstantSQLs.AllOrganizationsList.ToArray();

    [Parameter]
    public bool? Online { get; set; } = null;

    [Parameter]
    public DateRange Range { get; set; } = new DateRange(ConstantSQLs.MinPossibleGameDate, DateTime.Today);

    [Parameter]
    public GamesStatus[] GamesStatusFilter { get; set; } = [GamesStatus.Русская, GamesStatus.Американская];

    [Parameter]
    public EventCallback<(DateRange, bool?, IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>)> FilterChanged { get; set; }

    [Parameter]
    public bool IsFilterExecuting { get; set; } = false;

    [Parameter]
    public bool AllowManualRefresh { get; set; } = false;

    private bool filterChanged = false;
    private HashSet<GamesStatus> selectedStatuses = new HashSet<GamesStatus>(supportedStatuses);

    private async Task OnRefreshClicked()
    {
        if (IsFilterExecuting)
            return;

        // The flag is cleared only after the parent's callback completes, so an exception there
        // leaves the filter marked as changed.
        await FilterChanged.InvokeAsync((Range, Online, OrganizationsFilter, selectedStatuses));
        filterChanged = false;
        StateHasChanged();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // For example, an empty GamesStatusFilter becomes both supported statuses and one holding
        // only Русская stays {Русская}. One holding only unsupported statuses filters to nothing
        // and falls back below.
        var normalizedStatuses = (GamesStatusFilter.Length == 0 ? supportedStatuses : GamesStatusFilter)
            .Where(status => supportedStatuses.Contains(status))
            .ToArray();

        if (normalizedStatuses.Length == 0)
        {
            normalizedStatuses = supportedStatuses;
        }

        // This runs on every parameter set, so a normalized parameter that differs from the
        // current selection replaces a choice made through OnGamesStatusChanged. The set is
        // rebuilt only when they differ.
        if (!selectedStatuses.SetEquals(normalizedStatuses))
        {
            selectedStatuses = new HashSet<GamesStatus>(normalizedStatuses);
        }
    }

    private void OnOrganizationsChanged(IEnumerable<MafiaOrganizations> organizations)
    {
        if (IsFilterExecuting)
            return;

        OrganizationsFilter = organizations?.ToArray() ?? ConstantSQLs.AllOrganizationsList.ToArray();
        filterChanged = true;
        StateHasChanged();
    }

    private void OnOnlineChanged(bool? newOnline)
    {
        if (IsFilterExecuting)
            return;

        Online = newOnline;
        filterChanged = true;
        StateHasChanged();
    }

    private void OnTimeRangeChanged(DateRange newRange)
    {
        if (IsFilterExecuting)
            return;

        Range = newRange ?? new DateRange(ConstantSQLs.MinPossibleGameDate, DateTime.Today);
        filterChanged = true;
        StateHasChanged();
    }

    private void OnGamesStatusChanged(IEnumerable<GamesStatus> newStatuses)
    {
        if (IsFilterExecuting)
            return;

        // A null argument becomes empty, so clearing every status selects both supported ones
        // instead of none.
        var normalizedStatuses = (newStatuses?.ToArray() ?? Array.Empty<GamesStatus>())
            .Where(status => supportedStatuses.Contains(status))
            .ToArray();

        if (normalizedStatuses.Length == 0)
        {
            normalizedStatuses = supportedStatuses;
        }

        // A selection equal to the current one, including one that normalizes to it, leaves
        // filterChanged untouched and skips the re-render.
        if (!selectedStatuses.SetEquals(normalizedStatuses))
        {
            selectedStatuses = new HashSet<GamesStatus>(normalizedStatuses);
            filterChanged = true;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Restores the initial status selection and clears both flags; the other filters keep their
    /// values.
    /// </summary>
    public void Dispose()
    {
        IsFilterExecuting = false;
        filterChanged = false;
        selectedStatuses = new HashSet<GamesStatus>(supportedStatuses);
    }
}
