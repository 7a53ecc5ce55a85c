/*
 * Shows one player statistic next to the global percentile thresholds for that metric. The value's
 * text colour comes from where the value falls among those thresholds, and a tooltip lists every
 * threshold. A note marks the rank as preliminary when the sample size is below the reliability
 * limit. A history drawer can also be opened for the metric. Several parameters are aliases that
 * write into the same backing parameters, so markup can use either name. After each parameter
 * update, OnParametersSetAsync resolves the icon colour.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Common;

public class BaseStatComparisonComponent<TNumber> : ComponentBase where TNumber : struct, IConvertible, IComparable, IComparable<TNumber>, IEquatable<TNumber>
    {
        [Inject] private IMetricHistoryDrawerService MetricHistoryDrawerService { get; set; } = null!;
        [Inject] private IColorResolver ColorResolver { get; set; } = null!;

        // ── Color UI
        protected readonly List<(double Threshold, string Color)> ColorStops =
        [
            (0.0, "rgb(128 0 128)"),             // 0% -> purple
            (0.25, "rgb(220, 53, 69)"),          // 25% -> red
            (0.50, "rgb(255, 193, 7)"),          // 50% -> yellow
            (0.75, "rgb(25, 135, 84)"),          // 75% -> green
            (0.999, "rgb(108, 117, 125)"),       // 99% -> gray
            (1.0, "rgb(0, 123, 255)")            // 100% -> blue

        ];

        [Parameter] public bool ShowProgressLine { get; set; } = false;
        // Names the role statistics callers pass for the parameters of this class; other names they
        // pass are captured so that rendering doesn't throw on them.
        [Parameter] public Dictionary<GlobalStatisticsTopEnum, TNumber>? GlobalStatistics { get => GlobalStats; set => GlobalStats = value; }
        /// <summary>
        /// ValueFormatter and RankDescriptionModal both write DisplayValueSelector, so if a caller
        /// passes both, the later assignment overwrites the earlier one.
        /// </summary>
        [Parameter] public Func<TNumber, string>? ValueFormatter { get => DisplayValueSelector; set => DisplayValueSelector = value; }
        [Parameter] public Func<TNumber, string>? RankDescriptionModal { get => DisplayValueSelector; set => DisplayValueSelector = value; }
        /// <summary>
        /// The aliases from here down only redirect to Value, ShowProgressLine, ShowHistoryButton,
        /// ChartColor, PercentileRankRandomPlayersKey, ValueLink and ValueClicked; they have no
        /// storage of their own.
        /// </summary>
        [Parameter] public TNumber SelfPercentileRank { get => Value; set => Value = value; }
        [Parameter] public bool ShowProgress { get => ShowProgressLine; set => ShowProgressLine = value; }
        [Parameter] public bool ShowRankButton { get => ShowHistoryButton; set => ShowHistoryButton = value; }
        [Parameter] public string? SeriesColor { get => ChartColor; set => ChartColor = value; }
        [Parameter] public string? MetricKey { get => PercentileRankRandomPlayersKey; set => PercentileRankRandomPlayersKey = value; }
        [Parameter] public string? SearchUrl { get => ValueLink; set => ValueLink = value; }
        [Parameter] public Action? OnDetailsClick { get => ValueClicked; set => ValueClicked = value; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? UnmatchedParameters { get; set; }
        [Parameter] public string? Icon { get; set; }
        [Parameter] public MafiaIcon? MafiaIcon { get; set; }
        [Parameter] public MafiaColor? MafiaColor { get; set; }
        /// <summary>
        /// This is the default icon colour. It is replaced only when MafiaColor is set, and it is
        /// not reset if MafiaColor is later cleared, so the last resolved colour stays.
        /// </summary>
        protected string IconColor = Color.Info.ToDescriptionString();

        [Parameter] public TNumber Value { get; set; }
        [Parameter] public Func<TNumber, string>? DisplayValueSelector { get; set; }

        [Parameter] public Dictionary<GlobalStatisticsTopEnum, TNumber>? GlobalStats { get; set; }

        /// <summary>
        /// Размер фактической выборки для этого значения (например, AvgAddPointsCount для среднего числа добавок,
        /// иначе NominationsCount / WinCount по контексту). Используется только вместе с <see cref="MinReliableSampleSize"/>,
        /// чтобы помечать статистику как "Предварительная оценка" при малой выборке.
        /// </summary>
        [Parameter] public int? SampleSize { get; set; }

        /// <summary>
        /// Порог, начиная с которого выборка считается надёжной (например, 30 для сред, 10 для побед).
        /// Если не задан или <see cref="SampleSize"/> не задан — индикация предварительной оценки не отображается.
        /// </summary>
        [Parameter] public int? MinReliableSampleSize { get; set; }

        /// <summary>
        /// This is true only when global stats exist and both sizes are given with the sample below
        /// the limit. For example, SampleSize 12 with MinReliableSampleSize 30 gives true, while 30
        /// with 30 gives false.
        /// </summary>
        protected bool IsPreliminaryEstimate
            => GlobalStats is not null
               && SampleSize.HasValue
               && MinReliableSampleSize.HasValue
               && SampleSize.Value < MinReliableSampleSize.Value;

        /// <summary>
        /// The note is empty when the estimate is reliable, so callers can use it as a tooltip
        /// prefix without checking again.
        /// </summary>
        protected string PreliminaryEstimateNote
            => IsPreliminaryEstimate
                ? $"Предварительная оценка: мало данных ({SampleSize} — надёжно от {MinReliableSampleSize}). "
                + "Ранг может заметно измениться по мере накопления апелляций."
                : string.Empty;

        protected string PreliminaryRankingTextStyle
            => "color: var(--mud-palette-warning); font-style: italic;";

        [Parameter]
        public Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>>? PercentileRankRandomPlayers { get; set; }

        [Parameter]
        public string? PercentileRankRandomPlayersKey { get; set; }

        [Parameter] public string? Suffix { get; set; } = null;
        [Parameter] public string Title { get; set; } = null!;
        [Parameter] public string TitleClass { get; set; } = null!;
        [Parameter] public bool Accent { get; set; } = false;
        [Parameter] public bool ShowTopTooltip { get; set; } = false;
        [Parameter] public string? ValueLink { get; set; }
        [Parameter] public Action? ValueClicked { get; set; } = null;
        [Parameter] public string? ValueTooltip { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public bool ShowHistoryButton { get; set; }
        [Parameter] public int? PlayerId { get; set; }
        [Parameter] public PlayerMetricTypeEnum? MetricType { get; set; }
        [Parameter] public MafiaRolesEnum? Role { get; set; }
        [Parameter] public MafiaOrganizations[]? Organizations { get; set; }
        [Parameter] public DateTime? DateFrom { get; set; }
        [Parameter] public DateTime? DateTo { get; set; }
        [Parameter] public bool? Online { get; set; }
        [Parameter] public GamesStatus[]? GamesStatuses { get; set; }
        [Parameter] public string? ChartColor { get; set; }
        [Parameter] public RenderFragment? MenuContent { get; set; }

        /// <summary>
        /// The tooltip is empty without GlobalStats. Otherwise the preliminary note, if any, comes
        /// first, followed by seven threshold entries from Top1 to Bottom90.
        /// </summary>
        protected string TopTooltipText
        {
            get
            {
                if (GlobalStats == null)
                {
                    return string.Empty;
                }

                // The blank line keeps the warning visually separate from the list of thresholds.
                string rankingNotePrefix = IsPreliminaryEstimate ? PreliminaryEstimateNote + "\n\n" : string.Empty;

                // Suffix is appended even to "No Data" entries. Values are shown unscaled; with no
                // selector, a Top1 value of 0.62 and Suffix "%" produce "Top 1% - 0.62%".
                string tooltip = rankingNotePrefix +
                       "Top 1% - " + FormatGlobalStat(GlobalStatisticsTopEnum.Top1) + Suffix + "; " + 
                       "Top 5% - "  + FormatGlobalStat(GlobalStatisticsTopEnum.Top5)  + Suffix + "; " +
                       "Top 10% - "  + FormatGlobalStat(GlobalStatisticsTopEnum.Top10) + Suffix + "; " +
                       "Top 25% - "  + FormatGlobalStat(GlobalStatisticsTopEnum.Top25) + Suffix + "; " +
                       "Top 50% - "  + FormatGlobalStat(GlobalStatisticsTopEnum.Top50) + Suffix + "; " +
                       "Bottom 75% - "  + FormatGlobalStat(GlobalStatisticsTopEnum.Bottom75) + Suffix + "; " +
                       "Bottom 90% - "  + FormatGlobalStat(GlobalStatisticsTopEnum.Bottom90) + Suffix + ";";

                return tooltip;
            }
        }

        protected string RankingTextStyle => $"color: {RankingHelper.GetInterpolatedColor<TNumber>(Value, GlobalStats, ColorStops)};";

        /// <summary>
        /// Without a player and a metric type the drawer cannot query history, so the call silently
        /// does nothing.
        /// </summary>
        protected async Task OpenHistoryDrawer()
        {
            if (!PlayerId.HasValue || !MetricType.HasValue)
            {
                return;
            }

            // A whitespace-only suffix is sent as null, so the drawer treats it as having no
            // suffix.
            var displaySuffix = string.IsNullOrWhiteSpace(Suffix) ? null : Suffix;

            var globalStats = ConvertGlobalStatsToDouble();
            var percentileRankRandomPlayers = GetRankRandomPlayers();

            // With more than one organisation, the count label comes from the metric key. With
            // zero or one organisation, it comes from the metric type and that organisation list.
            string countLabel = Organizations is { Length: > 1 }
                ? GlobalStatisticsMetricMetadata.GetCountLabelFromMetricKey(PercentileRankRandomPlayersKey)
                : GlobalStatisticsMetricMetadata.TryGetAvgAddPointsCountLabel(MetricType.Value, Organizations);

            await MetricHistoryDrawerService.RequestOpenAsync(new MetricHistoryDrawerOpenRequest(
                PlayerId.Value,
                MetricType.Value,
                Role,
                Organizations,
                DateFrom,
                DateTo,
                Online,
                GamesStatuses,
                displaySuffix,
                ChartColor,
                globalStats,
                percentileRankRandomPlayers,
                countLabel));
        }

        /// <summary>
        /// This returns null when the map or key is missing or the key is blank, so the drawer
        /// receives no sample players rather than an empty set.
        /// </summary>
        private Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>? GetRankRandomPlayers()
        {
            if (PercentileRankRandomPlayers == null || string.IsNullOrWhiteSpace(PercentileRankRandomPlayersKey))
            {
                return null;
            }

            return PercentileRankRandomPlayers.TryGetValue(PercentileRankRandomPlayersKey, out var result) ? result : null;
        }

        /// <summary>
        /// Unlike the tooltip, percent metrics are scaled here. For example, a stored 0.62 becomes
        /// 62 when the suffix is "%", and stays 0.62 otherwise.
        /// </summary>
        private Dictionary<GlobalStatisticsTopEnum, double>? ConvertGlobalStatsToDouble()
        {
            if (GlobalStats == null)
            {
                return null;
            }

            var scale = ShouldScaleGlobalStatsToPercent() ? 100d : 1d;

            return GlobalStats.ToDictionary(kvp => kvp.Key, kvp => scale * Convert.ToDouble(kvp.Value));
        }

        /// <summary>
        /// When MetricType is set, its default suffix decides the scaling and the Suffix parameter
        /// is ignored.
        /// </summary>
        private bool ShouldScaleGlobalStatsToPercent()
        {
            if (MetricType.HasValue)
            {
                return string.Equals(MetricType.Value.GetDefaultSuffix(), "%", StringComparison.Ordinal);
            }

            // Для случаев, когда MetricType не передали, считаем по текущему суффиксу.
            return string.Equals(Suffix, "%", StringComparison.Ordinal);
        }

        /// <summary>
        /// The base implementation is awaited first. The colour is then resolved on every parameter
        /// update, not just the first, so a changed MafiaColor is picked up.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (MafiaColor.HasValue)
            {
                IconColor = await ColorResolver.ResolveColor(MafiaColor.Value);
            }
        }

        /// <summary>
        /// The null-forgiving operator relies on TopTooltipText, the only caller, returning early
        /// when GlobalStats is null.
        /// </summary>
        private string FormatGlobalStat(GlobalStatisticsTopEnum key)
        {
            if (GlobalStats!.TryGetValue(key, out var value))
            {
                // When no selector is given, the value falls back to a double with two decimals in
                // the current culture, for example 3 becoming "3.00".
                return DisplayValueSelector?.Invoke(value) ?? Convert.ToDouble(value).ToString("F2");
            }
            else
            {
                // A threshold missing from GlobalStats shows this marker instead of failing, so a
                // partial dictionary still yields a full tooltip.
                return "No Data";
            }
        }
    }
