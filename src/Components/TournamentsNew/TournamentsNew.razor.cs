/*
 * Filter dialog bound to a TournamentsNewState: Cancel dismisses it, and Apply closes it with that
 * same State object as the Ok result. Both do nothing when no dialog instance is cascaded.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Dialog wrapper for filters. Dialog content is TournamentsNewSidebar.
/// </summary>
public partial class TournamentsNewFiltersDialog
{
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    [Parameter]
    public TournamentsNewState State { get; set; } = TournamentsNewState.CreateDefault();

    private void Cancel() => MudDialog?.Cancel();
    private void Apply() => MudDialog?.Close(DialogResult.Ok(State));
}
