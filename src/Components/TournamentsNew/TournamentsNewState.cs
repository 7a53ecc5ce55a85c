/*
 * Holds the filter and paging values of the tournaments page, with defaults for organizations,
 * regions and time mode. It also turns the time settings into a concrete date window. URL parsing
 * produces this state and the query builders read it. Clone copies its collections so the copy can
 * be changed on its own.
 */
using CalnoLix.Models;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.TournamentsCalendar;

namespace CalnoLix.WebUI.Components.TournamentsNew;

public class TournamentsNewState
{
    /// <summary>
    /// Each instance copies this array into its own HashSet, so editing one instance's set leaves
    /// the shared default untouched.
    /// </summary>
    public static readonly MafiaOrganizations[] DefaultOrganizations =
    [
        MafiaOrganizations.AMFA,
        MafiaOrganizations.FSM,
        MafiaOrganizations.TFSM,
        MafiaOrganizations.MafClub,
        MafiaOrganizations.GAINRoute
    ];

    public static readonly Regions[] DefaultRegions =
    [
        CalnoLix.Utils.Regions.CentralRussia,
        CalnoLix.Utils.Regions.NWestRussia,
        CalnoLix.Utils.Regions.SouthRussia,
        CalnoLix.Utils.Regions.SiberiaAndUrals,
        CalnoLix.Utils.Regions.FEastRussia,
        CalnoLix.Utils.Regions.KazakhstanAndDistantAbroad,
        CalnoLix.Utils.Regions.Online
    ];

    public IEnumerable<MafiaOrganizations> Organizations { get; set; } = DefaultOrganizations.ToHashSet();
    public IEnumerable<Regions> Regions { get; set; } = DefaultRegions.ToHashSet();
    /// <summary>
    /// Starts at the enum's zero value here. CreateDefault sets Upcoming explicitly.
    /// </summary>
    public TournamentsTimeMode TimeMode { get; set; }
    public FutureRangePreset FutureRange { get; set; } = FutureRangePreset.SixMonths;
    public HashSet<int> SelectedYears { get; set; } = [];
    public PastPeriodPreset PastPeriod { get; set; }
    public VideoFilter Video { get; set; }
    public TournamentParticipantsMode ParticipantsMode { get; set; }
    public string? SearchText { get; set; }
    public int Page { get; set; }
    /// <summary>
    /// The page size is fixed at 50 and has no setter, so Clone skips it.
    /// </summary>
    public int PageSize => 50;
    public Cities? SelectedCity { get; set; }
    public bool IsLoading { get; set; }

    public static TournamentsNewState CreateDefault() => new()
    {
        TimeMode = TournamentsTimeMode.Upcoming
    };

    public (DateTime From, DateTime To) GetDateRange()
    {
        // Upcoming runs from Today to Today plus FutureRange, for example Today.AddMonths(1) for
        // Month, and an unknown preset falls back to six months. Any other mode looks back 7 days,
        // one month, or ten years for other presets, always ending today.
        return TimeMode switch
        {
            TournamentsTimeMode.Upcoming =>
                (DateTime.Today,
                 FutureRange switch
                 {
                     FutureRangePreset.Week => DateTime.Today.AddDays(7),
                     FutureRangePreset.Month => DateTime.Today.AddMonths(1),
                     FutureRangePreset.SixMonths => DateTime.Today.AddMonths(6),
                     FutureRangePreset.Year => DateTime.Today.AddYears(1),
                     _ => DateTime.Today.AddMonths(6)
                 }),
            _ => PastPeriod switch
            {
                PastPeriodPreset.LastWeek => (DateTime.Today.AddDays(-7), DateTime.Today),
                PastPeriodPreset.LastMonth => (DateTime.Today.AddMonths(-1), DateTime.Today),
                _ => (DateTime.Today.AddYears(-10), DateTime.Today)
            }
        };
    }

    public TournamentsNewState Clone()
    {
        // Builds new collections from the current ones, so changing the clone's organizations,
        // regions or years leaves this instance unchanged.
        return new TournamentsNewState
        {
            Organizations = [.. Organizations],
            Regions = [.. Regions],
            TimeMode = TimeMode,
            FutureRange = FutureRange,
            SelectedYears = new HashSet<int>(SelectedYears),
            PastPeriod = PastPeriod,
            Video = Video,
            ParticipantsMode = ParticipantsMode,
            SearchText = SearchText,
            Page = Page,
            SelectedCity = SelectedCity,
            IsLoading = IsLoading,
        };
    }
}
