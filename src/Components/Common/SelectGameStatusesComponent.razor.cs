/*
 * Lets the user pick game statuses, limited to Won and Lost, either as a set in multi-selection
 * mode or as one value otherwise, and reports each change through the matching Changed callback
 * for two-way binding. OnParametersSet normalizes incoming values, clicks go through
 * OnGameStatusButtonClick to OnValuesChanged or OnValueChanged, and IsStatusSelected reports what
 * shows as chosen. An empty set falls back to both Won and Lost, and a missing single value falls
 * back to Lost.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class SelectGameStatusesComponent : BaseViewComponent
{
    [Parameter] public IEnumerable<GamesStatus> GamesStatusesFilter { get; set; } = null!;
    [Parameter] public GamesStatus? GameStatus { get; set; }
    [Parameter] public EventCallback<IEnumerable<GamesStatus>> GamesStatusesFilterChanged { get; set; }
    [Parameter] public EventCallback<GamesStatus?> GameStatusChanged { get; set; }
    [Parameter] public SelectionMode SelectionMode { get; set; } = SelectionMode.MultiSelection;
    [Parameter] public bool Disabled { get; set; }

    private async Task OnGameStatusButtonClick(GamesStatus status)
    {
        // Clicks do nothing while disabled or when CheckSubscribed returns false.
        if (Disabled || !CheckSubscribed()) return;

        if (SelectionMode == SelectionMode.MultiSelection)
        {
            var filteredList = GamesStatusesFilter?.Where(Check).ToList() ?? [];
            // A filter holding no Won or Lost is treated as both being selected.
            if (filteredList.Count == 0)
                filteredList = [GamesStatus.Won, GamesStatus.Lost];

            if (filteredList.Contains(status))
            {
                // Deselecting the only selected status is refused, so the set never empties: with
                // just Won selected, clicking Won changes nothing.
                if (filteredList.Count == 1) return;
                filteredList.Remove(status);
            }
            else
                filteredList.Add(status);

            await OnValuesChanged(filteredList);
        }
        else
            await OnValueChanged(status);
    }

    private async Task OnValuesChanged(IEnumerable<GamesStatus> statuses)
    {
        // Distinct drops duplicates, such as Won passed twice.
        var filteredList = statuses?.Where(Check).Distinct().ToList() ?? [];
        if (filteredList.Count == 0) filteredList = [GamesStatus.Won, GamesStatus.Lost];

        GamesStatusesFilter = filteredList;

        await GamesStatusesFilterChanged.InvokeAsync(filteredList);

        StateHasChanged();
    }

    private async Task OnValueChanged(GamesStatus? status)
    {
        // A null value or any status other than Won or Lost becomes Lost.
        GameStatus = status == null || !Check(status.Value)
            ? GamesStatus.Lost
            : status;

        await GameStatusChanged.InvokeAsync(GameStatus);

        StateHasChanged();
    }

    private bool IsStatusSelected(GamesStatus status)
    {
        // Statuses outside Won and Lost never show as selected.
        if (!Check(status))
            return false;
        return SelectionMode == SelectionMode.MultiSelection
            ? GamesStatusesFilter?.Where(Check).Contains(status) ?? false
            : GameStatus == status;
    }

    private static bool Check(GamesStatus status)
    {
        return status == GamesStatus.Won || status == GamesStatus.Lost;
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (SelectionMode == SelectionMode.MultiSelection)
        {
            var filteredList = GamesStatusesFilter?.Where(Check).Distinct().ToList() ?? [];
            if (filteredList.Count == 0) filteredList = [GamesStatus.Won, GamesStatus.Lost];
            GamesStatusesFilter = filteredList;
        }
        else if (GameStatus == null || !Check(GameStatus.Value))
            GameStatus = GamesStatus.Lost;
    }
}
