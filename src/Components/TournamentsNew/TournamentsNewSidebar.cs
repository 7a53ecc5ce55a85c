/*
 * Sidebar component that edits a TournamentsNewState in place. Each change handler writes one
 * field of the State parameter and then raises StateChanged. Because State is mutated rather than
 * replaced, the parent and the sidebar hold the same instance. The default from CreateDefault
 * applies until a parent supplies one.
 */
using Microsoft.AspNetCore.Components;
using CalnoLix.WebUI.Components.TournamentsCalendar;
using CalnoLix.Models;
using CalnoLix.Utils;

namespace CalnoLix.WebUI.Components.TournamentsNew;

public partial class TournamentsNewSidebar : ComponentBase
{
    [Parameter]
    public TournamentsNewState State { get; set; } = TournamentsNewState.CreateDefault();

    [Parameter]
    public EventCallback<TournamentsNewState> StateChanged { get; set; }

    [Parameter]
    public bool ShowTextSearch { get; set; }

    [Parameter]
    public bool ShowRefreshButton { get; set; }

    [Parameter]
    public EventCallback OnRefresh { get; set; }

    /// <summary>
    /// The mutated State object itself is passed, so the parent receives the same reference rather
    /// than a snapshot.
    /// </summary>
    private async Task NotifyAsync()
    {
        await StateChanged.InvokeAsync(State);
    }

    private async Task OnOrganizationsChanged(IEnumerable<MafiaOrganizations> value)
    {
        State.Organizations = value;
        await NotifyAsync();
    }

    private async Task OnRegionsChanged(IEnumerable<Regions> value)
    {
        State.Regions = value;
        await NotifyAsync();
    }

    private async Task OnParticipantsModeChanged(TournamentParticipantsMode value)
    {
        State.ParticipantsMode = value;
        await NotifyAsync();
    }

    private async Task OnTimeModeChanged(TournamentsTimeMode value)
    {
        State.TimeMode = value;
        await NotifyAsync();
    }

    private async Task OnFutureRangeChanged(FutureRangePreset value)
    {
        State.FutureRange = value;
        await NotifyAsync();
    }

    /// <summary>
    /// The set is stored by reference, so later edits to it by the caller also change
    /// State.SelectedYears without raising StateChanged.
    /// </summary>
    private async Task OnSelectedYearsChanged(HashSet<int> value)
    {
        State.SelectedYears = value;
        await NotifyAsync();
    }

    private async Task OnPastPeriodChanged(PastPeriodPreset value)
    {
        State.PastPeriod = value;
        await NotifyAsync();
    }

    private async Task OnVideoChanged(VideoFilter value)
    {
        State.Video = value;
        await NotifyAsync();
    }

    /// <summary>
    /// The text is stored exactly as given; no trimming or null check is done here.
    /// </summary>
    private async Task OnSearchTextChanged(string value)
    {
        State.SearchText = value;
        await NotifyAsync();
    }
}
