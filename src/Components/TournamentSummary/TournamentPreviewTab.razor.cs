/*
 * Runs the tournament preview tab. It loads the tournament's participant Elo list together with
 * global statistics. From the participants that have a current Elo it derives summary metrics:
 * average, median, total, min, max and standard deviation. Each metric is colored by where it
 * falls on a percentile scale chosen for the tournament's participant count. Loads start from
 * OnParametersSetAsync, or from an Elo type change when no parent callback is bound;
 * ShouldLoadParticipants compares the requested tournament and Elo type with the in-flight and
 * last-loaded pairs to skip repeats. A version counter lets only the newest load write results and
 * clear the loading state, while search text and sort column reshape the table without reloading.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Tracing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using CalnoLix.WebUI.Components.Common;

namespace CalnoLix.WebUI.Components.TournamentSummary
{
    public partial class TournamentPreviewTab : BaseViewComponent
    {
        /// <summary>
        /// Keys passed to TogglePopover; openPopover holds at most one of them, so opening one
        /// popover closes whichever was open.
        /// </summary>
        private const string AveragePopoverName = "average";
        private const string MedianPopoverName = "median";
        private const string TotalPopoverName = "total";
        private const string MaxPopoverName = "max";
        private const string MinPopoverName = "min";
        private const string StdDevPopoverName = "stddev";
        /// <summary>
        /// Operation name for the trace scope opened around each participant load.
        /// </summary>
        private const string LoadParticipantsTraceName = "TournamentPreview.LoadParticipants";

        /// <summary>
        /// Null while nothing is loaded, during a load, or after a failed load; an empty list means
        /// the load succeeded with no participants.
        /// </summary>
        private List<ParticipantEloDto>? participants;
        private bool loading;
        private MafiaEloType selectedEloType = MafiaEloType.Elo;
        /// <summary>
        /// Together with lastLoadedTournamentId, records the pair from the last successful load;
        /// lastLoadedTournamentId starts at 0, a value ShouldLoadParticipants never loads.
        /// </summary>
        private MafiaEloType? lastLoadedEloType;
        private int lastLoadedTournamentId;
        /// <summary>
        /// Pair of the load currently running; only the newest load clears it, so a repeated
        /// parameter set for the same pair does not start a second request.
        /// </summary>
        private MafiaEloType? loadingEloType;
        private int? loadingTournamentId;
        private string searchText = string.Empty;
        private string sortColumn = "Elo";
        private bool sortAscending;
        private string? openPopover;
        /// <summary>
        /// Incremented at the start of each load; a load whose captured value no longer matches has
        /// been superseded and must not write state.
        /// </summary>
        private int loadVersion;
        /// <summary>
        /// Chosen from global statistics by participant count; null means no matching group, so
        /// colors fall back to the first level and level lists are empty.
        /// </summary>
        private TournamentPreviewEloMetricScaleDefinition? averageEloScale;
        private TournamentPreviewEloMetricScaleDefinition? medianEloScale;
        private TournamentPreviewEloMetricScaleDefinition? totalEloScale;
        private TournamentPreviewEloMetricScaleDefinition? stdDevScale;
        /// <summary>
        /// Example tournaments per scale level, keyed by LevelIndex; each load replaces the
        /// dictionary rather than mutating it.
        /// </summary>
        private Dictionary<int, TournamentPreviewEloMetricExampleTournamentDto> averageEloExamples = new();
        private Dictionary<int, TournamentPreviewEloMetricExampleTournamentDto> medianEloExamples = new();
        private Dictionary<int, TournamentPreviewEloMetricExampleTournamentDto> totalEloExamples = new();
        private Dictionary<int, TournamentPreviewEloMetricExampleTournamentDto> stdDevExamples = new();

        [Inject] private IOutgoingTraceContextAccessor outgoingTraceContextAccessor { get; set; } = null!;
        [Inject] private IBrowserQueryHandler<GetTournamentPreviewAnalyticsQuery, GetTournamentPreviewAnalyticsQueryResult> GetTournamentPreviewAnalyticsQueryHandler { get; set; } = null!;
        [Inject] private IBrowserQueryHandler<GetGlobalStatisticsQuery, GetGlobalStatisticsQueryResult> GetGlobalStatisticsQueryHandler { get; set; } = null!;

        [Parameter]
        public TournamentSummaryDto? TournamentSummary { get; set; }

        [Parameter]
        public int TournamentId { get; set; }

        [Parameter]
        public MafiaEloType? SelectedEloType { get; set; }

        [Parameter]
        public EventCallback<MafiaEloType> SelectedEloTypeChanged { get; set; }

        private MafiaEloType BaseEloType => selectedEloType.GetBaseOrDefault();
        /// <summary>
        /// Participants without CurrentElo are excluded from every metric below, so a tournament
        /// with only unrated players shows 0 for average, total, min, max and median.
        /// </summary>
        private IEnumerable<ParticipantEloDto> EloParticipants => participants?.Where(p => p.CurrentElo.HasValue) ?? [];
        private int ParticipantsWithElo => GetParticipantsWithEloCount(participants ?? []);
        /// <summary>
        /// The Any guards are needed because Average, Max and Min throw on an empty sequence, while
        /// Sum returns 0.
        /// </summary>
        private double AverageElo => EloParticipants.Any() ? EloParticipants.Average(p => (double)p.CurrentElo!.Value) : 0;
        private double TotalElo => EloParticipants.Sum(p => (double)p.CurrentElo!.Value);
        private double MaxElo => EloParticipants.Any() ? EloParticipants.Max(p => (double)p.CurrentElo!.Value) : 0;
        private double MinElo => EloParticipants.Any() ? EloParticipants.Min(p => (double)p.CurrentElo!.Value) : 0;
        /// <summary>
        /// Ordering is stable, so when several players share the top or bottom Elo the first one in
        /// list order is returned; with no rated players the result is null.
        /// </summary>
        private ParticipantEloDto? MaxEloPlayer => EloParticipants.OrderByDescending(p => p.CurrentElo!.Value).FirstOrDefault();
        private ParticipantEloDto? MinEloPlayer => EloParticipants.OrderBy(p => p.CurrentElo!.Value).FirstOrDefault();
        private double MedianElo
        {
            get
            {
                // Example: 1400, 1500, 1600, 1700 has an even count of 4, so the median is (1500 +
                // 1600) / 2 = 1550; for 1400, 1500, 1600 it is the middle element, 1500.
                var sorted = EloParticipants.Select(p => (double)p.CurrentElo!.Value).OrderBy(v => v).ToList();
                if (sorted.Count == 0)
                    return 0;
                return sorted.Count % 2 == 0
                    ? (sorted[sorted.Count / 2 - 1] + sorted[sorted.Count / 2]) / 2
                    : sorted[sorted.Count / 2];
            }
        }
        private double StdDevElo => CalculateStdDevElo(participants ?? []);
        private int StdDevLevelIndex
        {
            get
            {
                // Without a scale the value is treated as the lowest level.
                if (stdDevScale == null)
                    return 0;
                return TournamentPreviewEloMetricScale.GetLevelIndex(StdDevElo, stdDevScale);
            }
        }
        private string StdDevColor => StdDevLevelIndex switch
        {
            0 => "#10b981",
            1 => "#3b82f6",
            2 => "#f59e0b",
            3 => "#f97316",
            _ => "#ef4444"
        };
        private string StdDevGroupName => stdDevScale?.GroupName ?? string.Empty;
        private IEnumerable<StdDevLevelItem> StdDevLevels
        {
            get
            {
                if (stdDevScale == null)
                    return [];

                // Five fixed levels whose boundaries are the scale's P25, P50, P75 and P90 rounded
                // to whole numbers; colors match StdDevColor index by index.
                return new[]
                {
                    CreateStdDevLevel(0, "#10b981", $"< {stdDevScale.P25:0}"),
                    CreateStdDevLevel(1, "#3b82f6", $"{stdDevScale.P25:0} – {stdDevScale.P50:0}"),
                    CreateStdDevLevel(2, "#f59e0b", $"{stdDevScale.P50:0} – {stdDevScale.P75:0}"),
                    CreateStdDevLevel(3, "#f97316", $"{stdDevScale.P75:0} – {stdDevScale.P90:0}"),
                    CreateStdDevLevel(4, "#ef4444", $"> {stdDevScale.P90:0}")
                };
            }
        }
        private IEnumerable<ParticipantEloDto> FilteredParticipants
        {
            get
            {
                // Search is a case-insensitive substring match on the player name; once search
                // text is non-blank, participants with no PlayerInfo or name are dropped.
                IEnumerable<ParticipantEloDto> items = participants ?? [];
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    items = items.Where(p => p.PlayerInfo?.Name?.Contains(searchText, StringComparison.OrdinalIgnoreCase) == true);
                }
                return ApplySorting(items);
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // A value from the parent overrides the local selection; when the parent passes null
            // the local choice is kept.
            if (SelectedEloType.HasValue)
            {
                selectedEloType = SelectedEloType.Value;
            }

            if (ShouldLoadParticipants())
            {
                await LoadParticipants();
            }
        }

        /// <summary>
        /// Example: after tournament 5 loaded with Elo, a parameter set for tournament 5 with Elo
        /// returns false, one for another Elo type returns true, and one for tournament 7 returns
        /// true.
        /// </summary>
        private bool ShouldLoadParticipants()
        {
            if (TournamentId == 0)
                return false;
            // A load for exactly this pair is already running.
            if (loadingTournamentId == TournamentId && loadingEloType == selectedEloType)
                return false;
            if (lastLoadedTournamentId == TournamentId)
                return lastLoadedEloType != selectedEloType;
            return true;
        }

        private async Task LoadParticipants()
        {
            if (TournamentId == 0)
                return;

            // Capturing the incremented version lets every later step tell whether a newer load
            // has started meanwhile.
            var currentLoadVersion = ++loadVersion;
            loadingTournamentId = TournamentId;
            loadingEloType = selectedEloType;
            loading = true;
            // Clearing participants and any open popover before rendering keeps the previous
            // tournament's data and popups off screen while loading.
            participants = null;
            openPopover = null;
            // Rendering and then yielding lets the loading state reach the screen before the
            // queries start.
            StateHasChanged();
            await Task.Yield();

            var uri = await GetCurrentUriForTracing();
            var traceInput = $"{uri}|TournamentId={TournamentId}|EloType={selectedEloType}";
            // The scope is disposed when the method exits and carries the page URI, tournament and
            // Elo type as its input.
            using var traceScope = await outgoingTraceContextAccessor.BeginScope(
                LoadParticipantsTraceName,
                traceInput,
                CurrentUser?.Email);
            try
            {
                var request = new GetTournamentPreviewAnalyticsQuery(TournamentId, selectedEloType);
                // Both queries are started before either is awaited, so they run concurrently.
                var participantsTask = GetTournamentPreviewAnalyticsQueryHandler.Handle(request);
                var globalStatisticsTask = GetGlobalStatisticsQueryHandler.Handle(new GetGlobalStatisticsQuery());

                var result = await participantsTask;
                var globalStatistics = (await globalStatisticsTask)?.GlobalStatistics;

                // Checked only after both awaits, because another load may have started while this
                // one waited.
                if (currentLoadVersion != loadVersion)
                    return;

                // A null result counts as a successful load with no participants.
                participants = result?.Participants ?? [];
                // Must follow the participants assignment, since scale selection reads
                // ParticipantsWithElo from the new list.
                ApplyMetricStatistics(globalStatistics);
                ApplyStdDevStatistics(globalStatistics);
                lastLoadedTournamentId = TournamentId;
                // Recorded only on success, so after a failure ShouldLoadParticipants does not
                // treat this pair as loaded.
                lastLoadedEloType = selectedEloType;
            }
            catch (Exception ex)
            {
                // The error is recorded on the trace even when the load has been superseded.
                traceScope.MarkError(ex);
                if (currentLoadVersion != loadVersion)
                    return;

                // Every scale and example set is reset so nothing from an earlier tournament or
                // Elo type is shown next to the failed load.
                participants = null;
                averageEloScale = null;
                averageEloExamples = new();
                medianEloScale = null;
                medianEloExamples = new();
                totalEloScale = null;
                totalEloExamples = new();
                stdDevScale = null;
                stdDevExamples = new();
            }
            finally
            {
                // Only the newest load clears the in-flight pair and the loading flag; an older
                // load finishing late leaves the newer load's state intact.
                if (currentLoadVersion == loadVersion)
                {
                    loadingTournamentId = null;
                    loadingEloType = null;
                }
                if (currentLoadVersion == loadVersion)
                {
                    loading = false;
                    StateHasChanged();
                }
            }
        }

        private enum TournamentMetricType
        {
            AverageElo,
            MedianElo,
            TotalElo
        }

        private void ApplyMetricStatistics(GlobalStatisticsDto? globalStatistics)
        {
            // The statistics for the selected Elo type are picked once, then each metric reads its
            // own group list from them.
            var selectedStatistics = GetSelectedPreviewStatistics(globalStatistics);
            ApplyMetricStatistics(TournamentMetricType.AverageElo, selectedStatistics?.AverageEloGroupStatistics);
            ApplyMetricStatistics(TournamentMetricType.MedianElo, selectedStatistics?.MedianEloGroupStatistics);
            ApplyMetricStatistics(TournamentMetricType.TotalElo, selectedStatistics?.SumEloGroupStatistics);
        }

        private void ApplyMetricStatistics(
            TournamentMetricType metricType,
            List<TournamentPreviewEloMetricGroupStatisticsDto>? metricStatistics)
        {
            // Takes the first group whose participant range includes ParticipantsWithElo,
            // inclusive at both ends; with 12 rated players and groups 1–10 and 11–20, the second
            // group is used, and list order decides when ranges overlap.
            var matchingStatistics = metricStatistics?
                .FirstOrDefault(v => v.Scale != null
                    && ParticipantsWithElo >= v.Scale.MinParticipants
                    && ParticipantsWithElo <= v.Scale.MaxParticipants);

            // ToDictionary throws on a duplicate LevelIndex; inside LoadParticipants that lands in
            // the catch block, which clears all statistics.
            var examples = (matchingStatistics?.Examples ?? [])
                .ToDictionary(v => v.LevelIndex);

            switch (metricType)
            {
                case TournamentMetricType.AverageElo:
                    averageEloScale = matchingStatistics?.Scale;
                    averageEloExamples = examples;
                    break;
                case TournamentMetricType.MedianElo:
                    medianEloScale = matchingStatistics?.Scale;
                    medianEloExamples = examples;
                    break;
                case TournamentMetricType.TotalElo:
                    totalEloScale = matchingStatistics?.Scale;
                    totalEloExamples = examples;
                    break;
                default:
                    // Reached only for a value outside the three enum members.
                    throw new ArgumentOutOfRangeException(nameof(metricType), metricType, null);
            }
        }

        private void ApplyStdDevStatistics(GlobalStatisticsDto? globalStatistics)
        {
            // Uses the same participant-range rule as the other metrics, applied to the standard
            // deviation groups.
            var matchingStatistics = GetSelectedPreviewStatistics(globalStatistics)?
                .StdDevGroupStatistics?
                .FirstOrDefault(v => v.Scale != null
                    && ParticipantsWithElo >= v.Scale.MinParticipants
                    && ParticipantsWithElo <= v.Scale.MaxParticipants);

            stdDevScale = matchingStatistics?.Scale;
            stdDevExamples = new();
            stdDevExamples = (matchingStatistics?.Examples ?? [])
                .ToDictionary(v => v.LevelIndex);
        }

        private TournamentPreviewEloMetricStatisticsByEloTypeDto? GetSelectedPreviewStatistics(GlobalStatisticsDto? globalStatistics)
        {
            // Requires an exact Elo type match; with no match every scale becomes null and metrics
            // are shown uncolored by level.
            return globalStatistics?.TournamentPreviewStatisticsByEloType
                .FirstOrDefault(v => v.EloType == selectedEloType);
        }

        private async Task OnEloTypeChanged(MafiaEloType eloType)
        {
            // When no counterpart is returned, the picked type is used as is.
            var selectedVariant = eloType.GetElo2Counterpart() ?? eloType;
            await ApplySelectedEloType(selectedVariant);
        }

        private async Task ApplySelectedEloType(MafiaEloType eloType)
        {
            // Choosing the already selected type does nothing, avoiding a reload.
            if (eloType == selectedEloType)
                return;

            selectedEloType = eloType;
            // Cleared right away so the table stops showing values for the previous Elo type.
            participants = null;
            // With a bound callback the reload is left to the next OnParametersSetAsync, where
            // ShouldLoadParticipants sees the changed type; without one the component loads
            // itself.
            if (SelectedEloTypeChanged.HasDelegate)
            {
                await SelectedEloTypeChanged.InvokeAsync(eloType);
                return;
            }

            await LoadParticipants();
        }

        private void TogglePopover(string name)
        {
            // Clicking the open popover's key closes it; any other key replaces it.
            openPopover = openPopover == name ? null : name;
        }

        private void ClosePopover()
        {
            openPopover = null;
        }

        private void SetSortColumn(string column)
        {
            // Clicking the current column flips direction; a new column starts descending for Elo
            // and ascending for anything else.
            if (sortColumn == column)
            {
                sortAscending = !sortAscending;
            }
            else
            {
                sortColumn = column;
                sortAscending = column != "Elo";
            }
            StateHasChanged();
        }

        private IEnumerable<ParticipantEloDto> ApplySorting(IEnumerable<ParticipantEloDto> items)
        {
            return sortAscending
                ? items.OrderBy(GetSortKey)
                : items.OrderByDescending(GetSortKey);
        }

        /// <summary>
        /// Unrated players get -1, so they sort after rated ones when descending; any unknown
        /// column falls back to Elo.
        /// </summary>
        private object GetSortKey(ParticipantEloDto p) =>
            sortColumn switch
            {
                "Elo" => p.CurrentElo ?? -1,
                "Player" => p.PlayerInfo?.Name ?? "",
                _ => p.CurrentElo ?? -1
            };

        /// <summary>
        /// Row models for the level legend; the standard deviation and metric variants carry the
        /// same fields.
        /// </summary>
        private sealed record StdDevLevelItem(
            int LevelIndex,
            string Color,
            string Name,
            string Range,
            TournamentPreviewEloMetricExampleTournamentDto? Example);

        private sealed record TournamentMetricLevelItem(
            int LevelIndex,
            string Color,
            string Name,
            string Range,
            TournamentPreviewEloMetricExampleTournamentDto? Example);

        /// <summary>
        /// The level name comes from the shared scale helper, and the example is null when no
        /// example tournament exists for that level.
        /// </summary>
        private StdDevLevelItem CreateStdDevLevel(int levelIndex, string color, string range)
        {
            return new StdDevLevelItem(
                levelIndex,
                color,
                TournamentPreviewEloMetricScale.GetLevelName(levelIndex),
                range,
                GetStdDevExample(levelIndex));
        }

        private TournamentPreviewEloMetricExampleTournamentDto? GetStdDevExample(int levelIndex)
        {
            return stdDevExamples.TryGetValue(levelIndex, out var example)
                ? example
                : null;
        }

        private int GetParticipantsWithEloCount(IEnumerable<ParticipantEloDto> participants)
        {
            return participants.Count(p => p.CurrentElo.HasValue);
        }

        /// <summary>
        /// Population standard deviation, dividing by n; for 1400 and 1600 the mean is 1500, the
        /// squared deviations sum to 20000, and sqrt(20000 / 2) = 100. Fewer than two rated players
        /// gives 0.
        /// </summary>
        private double CalculateStdDevElo(IEnumerable<ParticipantEloDto> participants)
        {
            var values = participants.Where(p => p.CurrentElo.HasValue).Select(p => (double)p.CurrentElo!.Value).ToList();
            if (values.Count < 2)
                return 0;

            var average = values.Average();
            return Math.Sqrt(values.Sum(v => (v - average) * (v - average)) / values.Count);
        }

        private string GetStdDevExampleText(TournamentPreviewEloMetricExampleTournamentDto example)
        {
            // Falls back to a title built from the tournament id when the name is blank.
            var tournamentTitle = string.IsNullOrWhiteSpace(example.TournamentName)
                ? $"Турнир #{example.TournamentId}"
                : example.TournamentName;
            return $"Например: {tournamentTitle} ({example.MetricValue:F1})";
        }

        /// <summary>
        /// GetMetricScale and GetMetricExamples map a metric to its field, keeping the three
        /// metrics on one code path for colors, levels and examples.
        /// </summary>
        private TournamentPreviewEloMetricScaleDefinition? GetMetricScale(TournamentMetricType metricType)
        {
            return metricType switch
            {
                TournamentMetricType.AverageElo => averageEloScale,
                TournamentMetricType.MedianElo => medianEloScale,
                TournamentMetricType.TotalElo => totalEloScale,
                _ => throw new ArgumentOutOfRangeException(nameof(metricType), metricType, null)
            };
        }

        private Dictionary<int, TournamentPreviewEloMetricExampleTournamentDto> GetMetricExamples(TournamentMetricType metricType)
        {
            return metricType switch
            {
                TournamentMetricType.AverageElo => averageEloExamples,
                TournamentMetricType.MedianElo => medianEloExamples,
                TournamentMetricType.TotalElo => totalEloExamples,
                _ => throw new ArgumentOutOfRangeException(nameof(metricType), metricType, null)
            };
        }

        private string GetMetricGroupName(TournamentMetricType metricType)
        {
            return GetMetricScale(metricType)?.GroupName ?? string.Empty;
        }

        private string GetMetricTextStyle(TournamentMetricType metricType, double metricValue)
        {
            return $"color: {GetMetricColor(metricType, metricValue)}";
        }

        private string GetMetricColor(TournamentMetricType metricType, double metricValue)
        {
            // Level index 4 and any higher value share the last color, matching the five-level
            // legend.
            return GetMetricLevelIndex(metricType, metricValue) switch
            {
                0 => "#10b981",
                1 => "#3b82f6",
                2 => "#f59e0b",
                3 => "#f97316",
                _ => "#ef4444"
            };
        }

        private int GetMetricLevelIndex(TournamentMetricType metricType, double metricValue)
        {
            // Without a scale every value maps to the lowest level and its color.
            var scale = GetMetricScale(metricType);
            if (scale == null)
                return 0;

            return TournamentPreviewEloMetricScale.GetLevelIndex(metricValue, scale);
        }

        private IEnumerable<TournamentMetricLevelItem> GetMetricLevels(TournamentMetricType metricType)
        {
            // Same five levels as the standard deviation legend, but boundaries are shown with one
            // decimal place.
            var scale = GetMetricScale(metricType);
            if (scale == null)
                return [];

            return
            [
                CreateMetricLevel(metricType, 0, "#10b981", $"< {scale.P25:F1}"),
                CreateMetricLevel(metricType, 1, "#3b82f6", $"{scale.P25:F1} – {scale.P50:F1}"),
                CreateMetricLevel(metricType, 2, "#f59e0b", $"{scale.P50:F1} – {scale.P75:F1}"),
                CreateMetricLevel(metricType, 3, "#f97316", $"{scale.P75:F1} – {scale.P90:F1}"),
                CreateMetricLevel(metricType, 4, "#ef4444", $"> {scale.P90:F1}")
            ];
        }

        private TournamentMetricLevelItem CreateMetricLevel(
            TournamentMetricType metricType,
            int levelIndex,
            string color,
            string range)
        {
            return new TournamentMetricLevelItem(
                levelIndex,
                color,
                TournamentPreviewEloMetricScale.GetLevelName(levelIndex),
                range,
                GetMetricExample(metricType, levelIndex));
        }

        private TournamentPreviewEloMetricExampleTournamentDto? GetMetricExample(
            TournamentMetricType metricType,
            int levelIndex)
        {
            return GetMetricExamples(metricType).TryGetValue(levelIndex, out var example)
                ? example
                : null;
        }

        /// <summary>
        /// Same fallback title as the standard deviation text, with the metric label added before
        /// the example value.
        /// </summary>
        private string GetMetricExampleText(
            TournamentPreviewEloMetricExampleTournamentDto example,
            string metricLabel)
        {
            var tournamentTitle = string.IsNullOrWhiteSpace(example.TournamentName)
                ? $"Турнир #{example.TournamentId}"
                : example.TournamentName;
            return $"Например: {tournamentTitle} ({metricLabel}: {example.MetricValue:F1})";
        }
    }
}
