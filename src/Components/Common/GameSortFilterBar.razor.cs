/*
 * Renders sort and filter controls for a game list without owning their state. Each click clones
 * the incoming State, changes one field on the copy and passes it back through StateChanged. The
 * parent then decides whether to apply it and pass it back down as State. Player labels fall back
 * to generic placeholders when the names are blank.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common;

public partial class GameSortFilterBar : ComponentBase
{
    [Parameter]
    public GameSortFilterState State { get; set; } = new();

    [Parameter] public EventCallback<GameSortFilterState> StateChanged { get; set; }
    [Parameter] public string Player1Name { get; set; }
    [Parameter] public string Player2Name { get; set; }
    private string Player1Label => string.IsNullOrWhiteSpace(Player1Name) ? "Игрок 1" : Player1Name;
    private string Player2Label => string.IsNullOrWhiteSpace(Player2Name) ? "Игрок 2" : Player2Name;
    /// <summary>
    /// Clicking the active field flips its direction. A newly chosen field starts ascending only
    /// for Date and descending for any other field, so switching to a non-date field shows ↓.
    /// </summary>
    private async Task OnSortClicked(GameSortField sortField)
    {
        var next = State.Clone();
        if (next.SortField == sortField)
            next.SortAscending = !next.SortAscending;
        else
        {
            next.SortField = sortField;
            // Дата — старые сначала; всё остальное — от большего к меньшему
            next.SortAscending = sortField == GameSortField.Date;
        }
        await StateChanged.InvokeAsync(next);
    }
    /// <summary>
    /// Like sorting, each toggle works on a clone, so these handlers leave the current State object
    /// unchanged.
    /// </summary>
    private async Task OnToggleTimecode() { var n = State.Clone(); n.FilterTimecode = !n.FilterTimecode; await StateChanged.InvokeAsync(n); }
    private async Task OnTogglePlayer1Lx() { var n = State.Clone(); n.FilterPlayer1Lx = !n.FilterPlayer1Lx; await StateChanged.InvokeAsync(n); }
    private async Task OnTogglePlayer2Lx() { var n = State.Clone(); n.FilterPlayer2Lx = !n.FilterPlayer2Lx; await StateChanged.InvokeAsync(n); }

    private string GetFilterIcon(bool enabled) => enabled ? "✓" : "";

    /// <summary>
    /// An arrow appears only on the active field; every other field gets an empty string.
    /// </summary>
    private string GetSortIcon(GameSortField sortField) =>
        State.SortField != sortField ? "" : State.SortAscending ? "↑" : "↓";
}
