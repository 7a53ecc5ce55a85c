/*
 * Provides a Blazor filter panel for a tournament calendar. Each filter value (organizations,
 * regions, participants mode, player and text search, time mode, future range, years, past period,
 * video) is a parameter, and its handler updates the local value and then raises the matching
 * Changed callback so the parent stays in sync. A committed snapshot of every filter is taken on
 * the first parameter set and again on each refresh, and HasChanges compares the current values
 * against that snapshot. Selected years and a past-period preset exclude each other, so choosing
 * one clears the other. Extended filters can also be edited in a MudBlazor dialog whose result
 * overwrites four of the values and raises their callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.TournamentsNew;

namespace CalnoLix.WebUI.Components.TournamentsCalendar;

public partial class TournamentCalendarFiltersComponent : ComponentBase
{
    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Parameter]
    public IEnumerable<MafiaOrganizations> Organizations { get; set; } = [];

    [Parameter]
    public EventCallback<IEnumerable<MafiaOrganizations>> OrganizationsChanged { get; set; }

    [Parameter]
    public IEnumerable<Regions> Regions { get; set; } = [];

    [Parameter]
    public EventCallback<IEnumerable<Regions>> RegionsChanged { get; set; }

    [Parameter]
    public TournamentParticipantsMode ParticipantsMode { get; set; }

    [Parameter]
    public EventCallback<TournamentParticipantsMode> ParticipantsModeChanged { get; set; }

    [Parameter]
    public bool ShowSearch { get; set; }

    [Parameter]
    public int? SearchPlayerId { get; set; }

    [Parameter]
    public EventCallback<int?> SearchPlayerIdChanged { get; set; }

    [Parameter]
    public MafiaPlayerInfoDto? SearchPlayerInfo { get; set; }

    [Parameter]
    public EventCallback<MafiaPlayerInfoDto?> SearchPlayerInfoChanged { get; set; }

    // Text search field properties
    [Parameter]
    public bool ShowTextSearch { get; set; }

    [Parameter]
    public string? SearchText { get; set; }

    [Parameter]
    public EventCallback<string?> SearchTextChanged { get; set; }

    [Parameter]
    public bool ShowRefreshButton { get; set; }

    [Parameter]
    public bool IsLoading { get; set; }

    [Parameter]
    public EventCallback OnRefresh { get; set; }

    [Parameter]
    public string? Class { get; set; }

    /// <summary>Как отображаются фильтры: компактная панель, кнопка «Фильтры» или кнопка + панель расширенных фильтров.</summary>
    [Parameter]
    public FilterDisplayMode DisplayMode { get; set; }

    /// <summary>
    /// Starts false and is flipped only by ToggleFiltersCollapsed; nothing else resets it.
    /// </summary>
    private bool isFiltersCollapsed;

    private void ToggleFiltersCollapsed()
    {
        isFiltersCollapsed = !isFiltersCollapsed;
    }

    // --- Extended filter parameters/callbacks ---
    [Parameter]
    public TournamentsTimeMode TimeMode { get; set; } = TournamentsTimeMode.Future;

    [Parameter]
    public EventCallback<TournamentsTimeMode> TimeModeChanged { get; set; }

    [Parameter]
    public FutureRangePreset FutureRange { get; set; } = FutureRangePreset.SixMonths;

    [Parameter]
    public EventCallback<FutureRangePreset> FutureRangeChanged { get; set; }

    [Parameter]
    public HashSet<int> SelectedYears { get; set; } = new();

    [Parameter]
    public EventCallback<HashSet<int>> SelectedYearsChanged { get; set; }

    [Parameter]
    public PastPeriodPreset PastPeriod { get; set; } = PastPeriodPreset.None;

    [Parameter]
    public EventCallback<PastPeriodPreset> PastPeriodChanged { get; set; }

    [Parameter]
    public VideoFilter Video { get; set; }

    [Parameter]
    public EventCallback<VideoFilter> VideoChanged { get; set; }

    private static readonly FutureRangePreset[] FutureRangePresets =
    [
        FutureRangePreset.Week,
        FutureRangePreset.Month,
        FutureRangePreset.SixMonths,
        FutureRangePreset.Year
    ];

    /// <summary>
    /// Yields every year from 2016 through the current year inclusive: in 2025 the count is 2025 -
    /// 2015 = 10, giving 2016..2025. It is rebuilt on every access.
    /// </summary>
    private int[] AvailableYears => Enumerable.Range(2016, DateTime.Now.Year - 2015).ToArray();

    // committed snapshot для показа изменений в кнопке "Обновить"
    private IEnumerable<MafiaOrganizations> committedOrganizations = [];
    private IEnumerable<Regions> committedRegions = [];
    private TournamentParticipantsMode committedParticipantsMode;
    private int? committedSearchPlayerId;
    private string? committedSearchText;
    private TournamentsTimeMode committedTimeMode;
    private FutureRangePreset committedFutureRange;
    private HashSet<int> committedSelectedYears = new();
    private PastPeriodPreset committedPastPeriod;
    private VideoFilter committedVideo;
    /// <summary>
    /// Stays false until the first SnapshotFilters call, and HasChanges reports true while it is
    /// false.
    /// </summary>
    private bool hasCommittedSnapshot;

    /// <summary>
    /// The snapshot is taken only once here, so later parameter updates from the parent do not move
    /// the baseline; only HandleRefresh commits the values again.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (!hasCommittedSnapshot)
        {
            SnapshotFilters();
        }
    }

    /// <summary>
    /// Organizations and regions are compared with SequenceEqual, so the same items in a different
    /// order count as a change. Years use SetEquals, so their order does not matter.
    /// </summary>
    private bool HasChanges()
    {
        if (!hasCommittedSnapshot)
            return true;

        if (!Organizations.SequenceEqual(committedOrganizations))
            return true;

        if (!Regions.SequenceEqual(committedRegions))
            return true;

        if (ParticipantsMode != committedParticipantsMode)
            return true;

        if (SearchPlayerId != committedSearchPlayerId)
            return true;

        if (SearchText != committedSearchText)
            return true;

        if (TimeMode != committedTimeMode)
            return true;

        if (FutureRange != committedFutureRange)
            return true;

        if (!SelectedYears.SetEquals(committedSelectedYears))
            return true;

        if (PastPeriod != committedPastPeriod)
            return true;

        if (Video != committedVideo)
            return true;

        return false;
    }

    private void SnapshotFilters()
    {
        // ToList copies the elements into a new list, so a later change to the parent's sequence
        // does not alter the baseline.
        committedOrganizations = Organizations.ToList();
        committedRegions = Regions.ToList();
        committedParticipantsMode = ParticipantsMode;
        committedSearchPlayerId = SearchPlayerId;
        committedSearchText = SearchText;
        committedTimeMode = TimeMode;
        committedFutureRange = FutureRange;

        // The years are copied into a fresh set because ToggleYear adds to and removes from
        // SelectedYears in place; keeping the same reference would make the snapshot always equal
        // the current years.
        var selectedYearsSnapshot = new HashSet<int>();
        foreach (var y in SelectedYears)
            selectedYearsSnapshot.Add(y);
        committedSelectedYears = selectedYearsSnapshot;

        committedPastPeriod = PastPeriod;
        committedVideo = Video;
        hasCommittedSnapshot = true;
    }

    private async Task HandleRefresh()
    {
        // The snapshot is taken before the callback runs, so the values being refreshed become the
        // new baseline.
        SnapshotFilters();
        await OnRefresh.InvokeAsync();
    }

    /// <summary>
    /// For example, DisplayMode ExpandedDesktop with ShowSearch true and Class "x" gives
    /// "tournament-calendar-filters tcf--expanded-desktop tournament-calendar-filters--with-actions
    /// x". Any mode other than Standard and ExpandedDesktop gets the mobile suffix.
    /// </summary>
    private string GetRootClass()
    {
        var cls = "tournament-calendar-filters";

        if (DisplayMode != FilterDisplayMode.Standard)
        {
            cls += DisplayMode == FilterDisplayMode.ExpandedDesktop
                ? " tcf--expanded-desktop"
                : " tcf--expanded-mobile";
        }
        
        if (ShowSearch || ShowTextSearch || ShowRefreshButton)
        {
            cls += " tournament-calendar-filters--with-actions";
        }

        if (!string.IsNullOrWhiteSpace(Class))
        {
            cls += $" {Class}";
        }

        return cls;
    }

    /// <summary>
    /// A preset with no label here falls back to its enum name.
    /// </summary>
    private static string FutureRangeLabel(FutureRangePreset range) => range switch
    {
        FutureRangePreset.Week => "Неделя",
        FutureRangePreset.Month => "Месяц",
        FutureRangePreset.SixMonths => "6 месяцев",
        FutureRangePreset.Year => "Год",
        _ => range.ToString()
    };

    // --- Extended filter event handlers ---
    private string GetTimeModeClass(TournamentsTimeMode mode)
        => TimeMode == mode ? "tcf-pill tcf-pill--active" : "tcf-pill";

    private string GetVideoClass(VideoFilter filter)
        => Video == filter ? "tcf-pill tcf-pill--active" : "tcf-pill";

    private string GetYearClass(int year)
        => SelectedYears.Contains(year) ? "tcf-pill tcf-pill--active" : "tcf-pill";

    private string GetFutureRangeClass(FutureRangePreset range)
        => FutureRange == range ? "tcf-pill tcf-pill--active" : "tcf-pill";

    /// <summary>
    /// Does nothing if the mode is unchanged. When switching to Past with no years and no
    /// past-period preset chosen, it selects the current year so the past view has a period to show.
    /// </summary>
    private async Task SetTimeMode(TournamentsTimeMode mode)
    {
        if (TimeMode == mode) return;

        TimeMode = mode;
        await TimeModeChanged.InvokeAsync(mode);

        // TimeModeChanged has already been raised at this point, so the parent receives the mode
        // before the defaulted years.
        if (mode == TournamentsTimeMode.Past && SelectedYears.Count == 0 && PastPeriod == PastPeriodPreset.None)
        {
            // This assigns a new set rather than adding to the current one.
            SelectedYears = [DateTime.Now.Year];
            await SelectedYearsChanged.InvokeAsync(SelectedYears);
        }
    }

    private async Task SetFutureRange(FutureRangePreset range)
    {
        FutureRange = range;
        await FutureRangeChanged.InvokeAsync(range);
    }

    /// <summary>
    /// Changes the set in place and then raises the callback with that same instance.
    /// </summary>
    private async Task ToggleYear(int year)
    {
        if (SelectedYears.Contains(year))
            SelectedYears.Remove(year);
        else
            SelectedYears.Add(year);

        // Choosing a year drops any past-period preset. SetPastPeriod with None leaves the years
        // untouched, so the toggle just made is kept.
        if (PastPeriod != PastPeriodPreset.None)
            await SetPastPeriod(PastPeriodPreset.None);

        await SelectedYearsChanged.InvokeAsync(SelectedYears);
    }

    private string GetPastPeriodClass(PastPeriodPreset period)
        => PastPeriod == period ? "tcf-pill tcf-pill--active" : "tcf-pill";

    /// <summary>
    /// Returns early when the period is unchanged. A non-None preset replaces any selected years
    /// with a new empty set, and the years callback fires before the period callback. Setting None
    /// leaves the years as they are.
    /// </summary>
    private async Task SetPastPeriod(PastPeriodPreset period)
    {
        if (PastPeriod == period) return;

        PastPeriod = period;

        if (period != PastPeriodPreset.None && SelectedYears.Count > 0)
        {
            SelectedYears = [];
            await SelectedYearsChanged.InvokeAsync(SelectedYears);
        }

        await PastPeriodChanged.InvokeAsync(period);
    }

    private async Task SetVideo(VideoFilter filter)
    {
        Video = filter;
        await VideoChanged.InvokeAsync(filter);
    }

    private async Task OpenExtendedFiltersDialog()
    {
        // The current SelectedYears instance itself is passed, not a copy. PastPeriod is not
        // passed to the dialog.
        var options = new DialogParameters<TournamentCalendarExtendedFiltersDialog>
        {
            ["TimeMode"] = TimeMode,
            ["FutureRange"] = FutureRange,
            ["SelectedYears"] = SelectedYears,
            ["Video"] = Video
        };

        var dialog = await DialogService.ShowAsync<TournamentCalendarExtendedFiltersDialog>(
            "Фильтры",
            options,
            new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });

        // Waits until the dialog closes.
        var dialogResult = await dialog.Result;

        // A cancelled dialog, or data of any other type, leaves every filter unchanged. PastPeriod
        // is never touched by the result.
        if (dialogResult?.Data is TournamentCalendarExtendedFiltersResult result)
        {
            TimeMode = result.TimeMode;
            FutureRange = result.FutureRange;
            // A null year set from the dialog becomes an empty set, so SelectedYears is never null
            // afterwards.
            SelectedYears = result.SelectedYears ?? [];
            Video = result.Video;

            // All four callbacks fire even when a value did not change.
            await TimeModeChanged.InvokeAsync(TimeMode);
            await FutureRangeChanged.InvokeAsync(FutureRange);
            await SelectedYearsChanged.InvokeAsync(SelectedYears);
            await VideoChanged.InvokeAsync(Video);
        }
    }
}
