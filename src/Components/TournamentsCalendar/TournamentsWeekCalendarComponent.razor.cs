/*
 * Shows one week of tournaments as a desktop grid and as per-day mobile lists, with week paging
 * and client-side filters. Reload asks the query handler for the visible week and stores the
 * result in tournamentsSnapshot. ApplyCurrentFilters then filters and sorts that snapshot, lays it
 * out into grid lanes and day groups, and re-renders. Filter changes reuse the snapshot without a
 * new request, while week navigation clears it and reloads. All date maths is clipped to the
 * visible week, so multi-day tournaments that cross a week boundary are drawn only for their
 * visible days.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.WebUI.Dialogs;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.Utils;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CalnoLix.WebUI.Components.TournamentsCalendar
{
    public partial class TournamentsWeekCalendarComponent : BaseViewControl
    {
        [Inject]
        private IBrowserQueryHandler<SelectActualWeekTournamentsQuery, List<MafiaTournamentDto>> SelectActualWeekTournamentsQueryHandler { get; set; } = null!;

        /// <summary>
        /// Number of day columns; it drives the day list, the week end date, grid columns and the
        /// navigation step.
        /// </summary>
        private const int WeekLengthDays = 7;
        private static readonly CultureInfo RussianCulture = CultureInfo.GetCultureInfo("ru-RU");
        private static readonly CultureInfo EnglishCulture = CultureInfo.GetCultureInfo("en-US");

        /// <summary>
        /// First day of the shown week; every clamp and index below is measured from it, and
        /// NavigateWeek moves it in steps of WeekLengthDays.
        /// </summary>
        private DateTime visibleWeekStartDate = SelectActualWeekTournamentsQuery.GetCurrentWeekStartDate();
        private IEnumerable<MafiaOrganizations> orgsFilter = TournamentCalendarShared.DefaultOrganizations;
        private IEnumerable<Regions> regionsFilter = TournamentCalendarShared.DefaultRegions;
        private TournamentParticipantsMode participantsMode = TournamentParticipantsMode.TwentyPlus;

        /// <summary>
        /// Last server result for the visible week; null means nothing is loaded yet or a week
        /// change is pending, and ApplyCurrentFilters treats null as an empty list.
        /// </summary>
        private List<MafiaTournamentDto>? tournamentsSnapshot;
        private List<MafiaTournamentDto> filteredTournaments = [];
        private List<WeekDayModel> weekDays = [];
        private List<DesktopTournamentPlacement> desktopPlacements = [];
        private List<MobileTournamentGroup> mobileDayGroups = [];

        /// <summary>
        /// Guards Reload and NavigateWeek so only one request runs at a time and the week cannot
        /// move while a load is in flight.
        /// </summary>
        private bool isLoadingData;

        private bool IsLoggedIn => !string.IsNullOrWhiteSpace(CurrentUser?.Email);
        private bool IsAdminUser => CurrentUser?.Role == UserRoles.Admin;

        /// <summary>
        /// Inclusive last day, at midnight: a week starting on the 1st ends on the 7th, not the
        /// 8th.
        /// </summary>
        private DateTime VisibleWeekEndDate => visibleWeekStartDate.AddDays(WeekLengthDays - 1);
        private DateTime TodayDate => SelectActualWeekTournamentsQuery.GetCurrentWeekStartDate();

        /// <summary>
        /// Falls back to one lane when nothing is placed, so the grid still gets one content row
        /// below the header.
        /// </summary>
        private int DesktopLaneCount => desktopPlacements.Count == 0
            ? 1
            : desktopPlacements.Max(v => v.Lane) + 1;

        /// <summary>
        /// weekDays must be filled before the first ApplyCurrentFilters, because
        /// BuildMobileDayGroups builds one group per entry in it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            UpdateWeekDays();
            await base.OnInitializedAsync();
            await Reload();
        }

        /// <summary>
        /// Filter changes only re-run the client pipeline on the cached snapshot; no new request is
        /// made.
        /// </summary>
        private Task OnOrganizationsChanged(IEnumerable<MafiaOrganizations> values)
        {
            orgsFilter = values;
            ApplyCurrentFilters();
            return Task.CompletedTask;
        }

        private Task OnRegionsChanged(IEnumerable<Regions> values)
        {
            regionsFilter = values;
            ApplyCurrentFilters();
            return Task.CompletedTask;
        }

        private Task OnParticipantsModeChanged(TournamentParticipantsMode value)
        {
            participantsMode = value;
            ApplyCurrentFilters();
            return Task.CompletedTask;
        }

        /// <summary>
        /// weekOffset is a count of weeks, e.g. -1 or +1. Moves outside the supported range, or
        /// during a load, are ignored.
        /// </summary>
        private async Task NavigateWeek(int weekOffset)
        {
            if (isLoadingData || !CanNavigateWeek(weekOffset))
            {
                return;
            }

            visibleWeekStartDate = visibleWeekStartDate.AddDays(WeekLengthDays * weekOffset);
            UpdateWeekDays();
            // Clearing the snapshot before ApplyCurrentFilters empties the grid at once, so the
            // old week's tournaments are not shown under the new dates while the request runs.
            tournamentsSnapshot = null;
            ApplyCurrentFilters();
            await Reload();
        }

        /// <summary>
        /// Loads the whole visible week from the handler. On success the snapshot is replaced and
        /// the view rebuilt. A null result or an exception only shows an error message and leaves
        /// the snapshot as it was.
        /// </summary>
        private async Task Reload()
        {
            if (isLoadingData)
            {
                return;
            }

            isLoadingData = true;
            try
            {
                SelectActualWeekTournamentsQuery query = new(
                    visibleWeekStartDate,
                    VisibleWeekEndDate);
                List<MafiaTournamentDto>? tournaments = await SelectActualWeekTournamentsQueryHandler.Handle(query);

                if (tournaments is null)
                {
                    Snackbar.Add("Ошибка при загрузке данных турниров за неделю.", Severity.Error);
                    return;
                }

                tournamentsSnapshot = tournaments;
                ApplyCurrentFilters();
            }
            catch (Exception ex)
            {
                Snackbar.Add("Ошибка при загрузке данных:" + ex.Message, Severity.Error);
            }
            finally
            {
                // Reset in finally so a failed request does not leave navigation and later reloads
                // blocked.
                isLoadingData = false;
            }
        }

        /// <summary>
        /// Builds seven day entries with a 1-based column index, which matches CSS grid column
        /// numbering.
        /// </summary>
        private void UpdateWeekDays()
        {
            weekDays = Enumerable.Range(0, WeekLengthDays)
                .Select(index => new WeekDayModel(
                    visibleWeekStartDate.AddDays(index),
                    index + 1))
                .ToList();
        }

        /// <summary>
        /// Checks the week that would result from the move, not the current one, against the bounds
        /// the query type reports.
        /// </summary>
        private bool CanNavigateWeek(int weekOffset)
        {
            DateTime candidateWeekStart = visibleWeekStartDate.AddDays(weekOffset * WeekLengthDays);
            return candidateWeekStart >= SelectActualWeekTournamentsQuery.GetMinSupportedWeekStartDate()
                && candidateWeekStart <= SelectActualWeekTournamentsQuery.GetMaxSupportedWeekStartDate();
        }

        /// <summary>
        /// True only when the move is refused because of the range limits; a refusal caused by an
        /// ongoing load does not count.
        /// </summary>
        private bool ShouldOpenFullCalendar(int weekOffset)
        {
            return !isLoadingData && !CanNavigateWeek(weekOffset);
        }

        /// <summary>
        /// Single rebuild point: filtered list, grid placements and mobile groups are always
        /// derived together from the same snapshot, then the component re-renders.
        /// </summary>
        private void ApplyCurrentFilters()
        {
            List<MafiaTournamentDto> sourceTournaments = tournamentsSnapshot ?? [];
            filteredTournaments = ApplyClientFilters(sourceTournaments);
            desktopPlacements = BuildDesktopPlacements(filteredTournaments);
            mobileDayGroups = BuildMobileDayGroups(filteredTournaments);
            StateHasChanged();
        }

        /// <summary>
        /// The week check runs first, which drops tournaments without a Date, so later steps always
        /// see a start date. Sort order is clipped start ascending, then longer visible span first,
        /// then larger MembersCount first; in descending order a null MembersCount sorts last.
        /// BuildDesktopPlacements depends on this start ordering.
        /// </summary>
        private List<MafiaTournamentDto> ApplyClientFilters(IEnumerable<MafiaTournamentDto> tournaments)
        {
            return tournaments
                .Where(IntersectsVisibleWeek)
                .Where(v => orgsFilter.Contains(v.Org))
                .Where(v => TournamentCalendarShared.MatchesRegionFilter(v.CityCode, regionsFilter))
                .Where(v => TournamentCalendarShared.MatchesParticipantsFilter(v.MembersCount, participantsMode))
                .OrderBy(GetEffectiveStartDate)
                .ThenByDescending(GetTournamentSpan)
                .ThenByDescending(v => v.MembersCount)
                .ToList();
        }

        /// <summary>
        /// A tournament is kept when its date range overlaps the visible week at all. Example: week
        /// 1st to 7th, tournament 29th to 2nd is kept, but one ending on the 31st is dropped.
        /// </summary>
        private bool IntersectsVisibleWeek(MafiaTournamentDto tournament)
        {
            if (tournament.Date is null)
            {
                return false;
            }

            DateTime startDate = tournament.Date.Value.Date;
            DateTime endDate = GetEffectiveEndDate(tournament);
            return startDate <= VisibleWeekEndDate && endDate >= visibleWeekStartDate;
        }

        /// <summary>
        /// Greedy lane packing: each tournament takes the lowest lane whose last occupied day index
        /// is before its start index, otherwise it opens a new lane. Example in start order: A days
        /// 0-2 gets lane 0 with lasts [2]; B days 1-1 finds lane 0 busy and opens lane 1 with lasts
        /// [2,1]; C days 3-4 fits lane 0 again, giving lasts [4,1].
        /// </summary>
        private List<DesktopTournamentPlacement> BuildDesktopPlacements(IEnumerable<MafiaTournamentDto> tournaments)
        {
            List<DesktopTournamentPlacement> placements = [];
            List<int> lastOccupiedIndexPerLane = [];

            foreach (MafiaTournamentDto tournament in tournaments)
            {
                // Indexes are 0-based day offsets within the week, clamped to 0..6; a tournament
                // running 30th to 2nd in a week starting on the 1st gets indexes 0 and 1.
                int startIndex = Math.Max(0, (GetEffectiveStartDate(tournament).Date - visibleWeekStartDate).Days);
                int endIndex = Math.Min(WeekLengthDays - 1, (GetEffectiveEndDate(tournament).Date - visibleWeekStartDate).Days);
                int lane = 0;

                // Only the last occupied day per lane is checked, which is enough because
                // tournaments arrive sorted by start date.
                while (lane < lastOccupiedIndexPerLane.Count && lastOccupiedIndexPerLane[lane] >= startIndex)
                {
                    lane++;
                }

                if (lane == lastOccupiedIndexPerLane.Count)
                {
                    lastOccupiedIndexPerLane.Add(endIndex);
                }
                else
                {
                    lastOccupiedIndexPerLane[lane] = endIndex;
                }

                placements.Add(new DesktopTournamentPlacement(tournament, startIndex, endIndex, lane));
            }

            return placements;
        }

        /// <summary>
        /// Produces one group for each of the seven days, including days with an empty list; a
        /// multi-day tournament appears in every day group it covers.
        /// </summary>
        private List<MobileTournamentGroup> BuildMobileDayGroups(IEnumerable<MafiaTournamentDto> tournaments)
        {
            return weekDays
                .Select(day => new MobileTournamentGroup(
                    day.Date.Date,
                    tournaments
                        .Where(tournament => IsTournamentVisibleOnDate(tournament, day.Date))
                        .OrderBy(GetEffectiveStartDate)
                        .ThenBy(v => v.Name)
                        .ToList()))
                .ToList();
        }

        /// <summary>
        /// Clamps the start to the week start, so earlier starts are drawn from the first column; a
        /// missing Date also maps to the week start.
        /// </summary>
        private DateTime GetEffectiveStartDate(MafiaTournamentDto tournament)
        {
            DateTime startDate = tournament.Date ?? visibleWeekStartDate;
            return startDate < visibleWeekStartDate ? visibleWeekStartDate : startDate;
        }

        /// <summary>
        /// End falls back from DateEnd to Date to the week start. An end before the start collapses
        /// to the start date, giving a one-day event. An end past the visible week is clipped to
        /// its last day. The returned value may carry a time of day, so callers take .Date.
        /// </summary>
        private DateTime GetEffectiveEndDate(MafiaTournamentDto tournament)
        {
            DateTime endDate = tournament.DateEnd ?? tournament.Date ?? visibleWeekStartDate;

            if (endDate < (tournament.Date ?? visibleWeekStartDate))
            {
                return tournament.Date ?? visibleWeekStartDate;
            }

            return endDate.Date > VisibleWeekEndDate ? VisibleWeekEndDate : endDate;
        }

        private bool IsTournamentVisibleOnDate(MafiaTournamentDto tournament, DateTime date)
        {
            DateTime normalizedDate = date.Date;
            return GetEffectiveStartDate(tournament).Date <= normalizedDate
                && GetEffectiveEndDate(tournament).Date >= normalizedDate;
        }

        /// <summary>
        /// Counts inclusive visible days: a start and end on the same day give 1, and Monday to
        /// Wednesday gives 3.
        /// </summary>
        private int GetTournamentSpan(MafiaTournamentDto tournament)
        {
            return (GetEffectiveEndDate(tournament).Date - GetEffectiveStartDate(tournament).Date).Days + 1;
        }

        private string GetWeekRangeText()
        {
            return $"{visibleWeekStartDate.ToString("dd MMM", EnglishCulture)} - {VisibleWeekEndDate.ToString("dd MMM", EnglishCulture)}";
        }

        /// <summary>
        /// Row 1 is the 32px header; each lane gets its own row from row 2 onward.
        /// </summary>
        private string GetDesktopGridStyle()
        {
            return $"grid-template-columns: repeat({WeekLengthDays}, minmax(0, 1fr)); grid-template-rows: 32px repeat({DesktopLaneCount}, minmax(44px, auto));";
        }

        private string GetDesktopDayColumnStyle(WeekDayModel day)
        {
            // A day column covers the header and all lane rows; the end grid line is exclusive,
            // hence lane count plus 2.
            return $"grid-column: {day.ColumnIndex}; grid-row: 1 / {DesktopLaneCount + 2};";
        }

        private string GetDesktopPlacementStyle(DesktopTournamentPlacement placement)
        {
            // Converts inclusive 0-based day indexes to 1-based grid lines with an exclusive end;
            // indexes 0 to 2 give grid-column 1 / 4, which spans three days.
            return $"grid-column: {placement.StartIndex + 1} / {placement.EndIndex + 2}; grid-row: {placement.Lane + 2};";
        }

        private string GetDesktopDayColumnClass(WeekDayModel day)
        {
            string classes = "tournaments-week-calendar__day-column";
            // TodayDate holds the value of GetCurrentWeekStartDate, so this marks the column whose
            // date equals that value.
            if (day.Date.Date == TodayDate)
            {
                classes += " tournaments-week-calendar__day-column--today";
            }

            if (day.Date.DayOfWeek == DayOfWeek.Sunday || day.Date.DayOfWeek == DayOfWeek.Saturday)
            {
                classes += " tournaments-week-calendar__day-column--weekend";
            }

            return classes;
        }

        private string GetDesktopDayHeaderClass(WeekDayModel day)
        {
            string classes = "tournaments-week-calendar__day-header";
            if (day.Date.Date == TodayDate)
            {
                classes += " tournaments-week-calendar__day-header--today";
            }

            return classes;
        }

        private string GetDesktopDayHeaderText(DateTime date)
        {
            if (date.Date == TodayDate)
            {
                return $"Today {date.ToString("dd MMM", EnglishCulture)}";
            }

            // Produces a weekday, day and month header in the English culture, with each word
            // title-cased.
            return EnglishCulture.TextInfo.ToTitleCase(date.ToString("dddd dd MMM", EnglishCulture));
        }

        private string GetMobileDaySectionClass(DateTime date)
        {
            string classes = "tournaments-week-calendar__mobile-group";
            if (date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday)
            {
                classes += " tournaments-week-calendar__mobile-group--weekend";
            }

            if (date.Date == TodayDate)
            {
                classes += " tournaments-week-calendar__mobile-group--today";
            }

            return classes;
        }

        private string GetMobileDayHeaderClass(DateTime date)
        {
            string classes = "tournaments-week-calendar__mobile-group-header";
            if (date.Date == TodayDate)
            {
                classes += " tournaments-week-calendar__mobile-group-header--today";
            }

            return classes;
        }

        private string GetMobileTournamentCardClass(MafiaTournamentDto tournament)
        {
            return GetTournamentCardClass(tournament, true) + " tournaments-week-calendar__mobile-band";
        }

        /// <summary>
        /// Multi-day tournaments show their date range as the second part; one-day tournaments show
        /// the region there instead.
        /// </summary>
        private string GetDesktopSubtitle(MafiaTournamentDto tournament)
        {
            string dayCaption = GetTimelineCaption(tournament);
            string secondary = GetTournamentSpan(tournament) > 1
                ? GetDateRangeCaption(tournament)
                : GetTournamentRegionLabel(tournament);
            return $"{dayCaption} · {secondary}";
        }

        private string GetMobileSubtitle(MafiaTournamentDto tournament)
        {
            return $"{GetTimelineCaption(tournament)} · {GetDateRangeCaption(tournament)}";
        }

        private string GetCompactTournamentMeta(MafiaTournamentDto tournament)
        {
            return $"{GetTimelineCaption(tournament)} · {GetParticipantsCaption(tournament)} · {GetTournamentRegionLabel(tournament)}";
        }

        /// <summary>
        /// Formats registered participants against capacity, with a question mark when the capacity
        /// is unknown.
        /// </summary>
        private string GetParticipantsCountValue(MafiaTournamentDto tournament)
        {
            return $"{tournament.Participants.Count} / {tournament.MembersCount?.ToString() ?? "?"}";
        }

        /// <summary>
        /// A time of exactly midnight counts as no time given. A same-day event with both times
        /// shows a time range. Otherwise a start time, when present, is shown alone. With no times,
        /// a date caption is used, or a special caption when the date equals TodayDate.
        /// </summary>
        private string GetTimelineCaption(MafiaTournamentDto tournament)
        {
            if (tournament.Date is null)
            {
                return "Без даты";
            }

            DateTime start = tournament.Date.Value;
            DateTime end = tournament.DateEnd ?? tournament.Date.Value;
            bool hasStartTime = start.TimeOfDay != TimeSpan.Zero;
            bool hasEndTime = end.TimeOfDay != TimeSpan.Zero;

            if (start.Date == end.Date && hasStartTime && hasEndTime)
            {
                return $"{start:HH:mm} - {end:HH:mm}";
            }

            if (hasStartTime)
            {
                return $"Старт {start:HH:mm}";
            }

            return start.Date == TodayDate
                ? "Сегодня"
                : start.ToString("dd MMM", RussianCulture);
        }

        /// <summary>
        /// Unlike the grid, the range starts at the real start date, while the end is still clipped
        /// to the visible week.
        /// </summary>
        private string GetDateRangeCaption(MafiaTournamentDto tournament)
        {
            if (tournament.Date is null)
            {
                return "Без даты";
            }

            DateTime start = tournament.Date.Value.Date;
            DateTime end = GetEffectiveEndDate(tournament).Date;
            return start == end
                ? $"{start.ToString("dd MMM", RussianCulture)}"
                : $"{start.ToString("dd MMM", RussianCulture)} - {end.ToString("dd MMM", RussianCulture)}";
        }

        private string GetParticipantsCaption(MafiaTournamentDto tournament)
        {
            return tournament.MembersCount is null
                ? "Состав уточняется"
                : $"{tournament.MembersCount} игроков";
        }

        private string GetOrganizationLabel(MafiaOrganizations organization)
        {
            return organization switch
            {
                MafiaOrganizations.iMafia => "iMafia",
                MafiaOrganizations.Fiim => "FIIM",
                MafiaOrganizations.MafGame => "MafGame",
                MafiaOrganizations.Eg => "EG",
                MafiaOrganizations.Clm => "CLM",
                _ => "Org"
            };
        }

        /// <summary>
        /// Maps the city code to a region through RegionsLibrary; regions without their own label
        /// fall through to a generic caption.
        /// </summary>
        private string GetTournamentRegionLabel(MafiaTournamentDto tournament)
        {
            if (tournament.CityCode is null)
            {
                return "Регион не указан";
            }

            Regions region = RegionsLibrary.GetRegion(tournament.CityCode.Value);
            return region switch
            {
                Regions.Europe => "Европа",
                Regions.Ukraine => "Украина",
                Regions.USA => "Америка",
                Regions.Asia => "Азия",
                Regions.Caucasia => "Кавказ",
                Regions.Israel => "Израиль",
                Regions.Online => "Online",
                _ => "Другое"
            };
        }

        private string GetTournamentCityLabel(MafiaTournamentDto tournament)
        {
            // Cities.Default is treated the same as a missing city.
            if (tournament.CityCode is null || tournament.CityCode.Value == Cities.Default)
            {
                return "Unknown";
            }

            // Splits the enum member name at lower-to-upper case boundaries, so a name like
            // NewYork becomes New York.
            return Regex.Replace(tournament.CityCode.Value.ToString(), "([a-z])([A-Z])", "$1 $2");
        }

        /// <summary>
        /// The organization adds a colour class on top of the base class; unknown organizations get
        /// the default class.
        /// </summary>
        private string GetTournamentCardClass(MafiaTournamentDto tournament, bool desktop)
        {
            string baseClass = desktop
                ? "tournaments-week-calendar__band"
                : "tournaments-week-calendar__mobile-item";

            string orgClass = tournament.Org switch
            {
                MafiaOrganizations.iMafia => " tournaments-week-calendar__org-imafia",
                MafiaOrganizations.Fiim => " tournaments-week-calendar__org-fiim",
                MafiaOrganizations.MafGame => " tournaments-week-calendar__org-mafgame",
                MafiaOrganizations.Eg => " tournaments-week-calendar__org-eg",
                MafiaOrganizations.Clm => " tournaments-week-calendar__org-clm",
                _ => " tournaments-week-calendar__org-default"
            };

            return baseClass + orgClass;
        }

        /// <summary>
        /// Anonymous users only get a warning; logged-in users get the view dialog, which receives
        /// the admin flag for the current user.
        /// </summary>
        private async Task OpenTournamentAsync(MafiaTournamentDto tournament)
        {
            if (!IsLoggedIn)
            {
                Snackbar.Add("Для просмотра турнира необходимо авторизоваться. Авторизация через кнопку G справа вверху.", Severity.Warning);
                return;
            }

            await DialogService.ShowAsync<TournamentViewDialog>(
                tournament.Name,
                new DialogParameters<TournamentViewDialog>
                {
                    { v => v.Tournament, tournament },
                    { v => v.IsAdmin, IsAdminUser },
                    { v => v.LoggedIn, IsLoggedIn }
                });
        }

        /// <summary>
        /// One visible day: its date and its 1-based grid column.
        /// </summary>
        private sealed class WeekDayModel
        {
            public WeekDayModel(DateTime date, int columnIndex)
            {
                Date = date;
                ColumnIndex = columnIndex;
            }

            public DateTime Date { get; }
            public int ColumnIndex { get; }
        }

        /// <summary>
        /// A desktop grid bar: StartIndex and EndIndex are inclusive 0-based day offsets already
        /// clipped to the week, and Lane is the 0-based row below the header.
        /// </summary>
        private sealed class DesktopTournamentPlacement
        {
            public DesktopTournamentPlacement(MafiaTournamentDto tournament, int startIndex, int endIndex, int lane)
            {
                Tournament = tournament;
                StartIndex = startIndex;
                EndIndex = endIndex;
                Lane = lane;
            }

            public MafiaTournamentDto Tournament { get; }
            public int StartIndex { get; }
            public int EndIndex { get; }
            public int Lane { get; }
        }

        /// <summary>
        /// A mobile day section with the tournaments active on that day, sorted by clipped start
        /// and then by name.
        /// </summary>
        private sealed class MobileTournamentGroup
        {
            public MobileTournamentGroup(DateTime date, List<MafiaTournamentDto> tournaments)
            {
                Date = date;
                Tournaments = tournaments;
            }

            public DateTime Date { get; }
            public List<MafiaTournamentDto> Tournaments { get; }
        }
    }
}
