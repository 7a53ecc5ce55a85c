/*
 * Renders a tournament chart of each player's standing after every game round, with a sidebar
 * legend and a popover for each data point. OnParametersSetAsync calls RefreshTimelineAsync, which
 * resets state when TournamentId changes, shows skeletons while games load, and then calls
 * BuildTimelineData to turn Games and TournamentSummary.Places into rounds and per-player place
 * series. UpdateVisibleTimelinePlayers picks the players to show from AllTimelinePlayers plus the
 * manual additions, and refills the highlighted set when nothing in it is still visible.
 * BuildRenderTree draws an SVG from the computed geometry properties and lays an HTML layer of
 * clickable dots over it, positioned in percentages of the same chart size.
 */
using System.Globalization;
using System.Net;
using System.Text;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.TournamentSummary;

/// <summary>
/// Writes its render tree directly in C# rather than in markup, and relies on the base class for
/// CheckSubscribed, Snackbar and the component lifecycle.
/// </summary>
public class TournamentPlacesTimelineSection : BaseViewComponent
{
    /// <summary>
    /// Top-of-standings cutoff with three uses: players with a final place from 1 to 10 are shown
    /// by default, the loading skeleton draws 10 legend rows, and Y-axis grid lines for places up
    /// to 10 get the strong style.
    /// </summary>
    private const int DefaultTopCount = 10;
    /// <summary>
    /// When no visible player is highlighted, UpdateVisibleTimelinePlayers highlights the first
    /// three in visible order, which is final-place order.
    /// </summary>
    private const int DefaultHighlightedPlayersCount = 3;
    /// <summary>
    /// Number of thin placeholder rows drawn in the chart skeleton.
    /// </summary>
    private const int TimelineSkeletonRowsCount = 6;
    /// <summary>
    /// Lower bounds on the chart size in SVG user units: ChartWidth and ChartHeight never return
    /// less than 760 by 210, even for a single round or a one-place chart.
    /// </summary>
    private const double TimelineChartMinHeight = 210;
    private const double TimelineChartMinWidth = 760;
    /// <summary>
    /// Horizontal room per round and vertical room per place that ChartWidth and ChartHeight add on
    /// top of the paddings. The real spacing is recomputed from the plot size, so it stretches
    /// beyond these values when a minimum size wins.
    /// </summary>
    private const double TimelineChartStepWidth = 88;
    private const double TimelineChartPlaceStepHeight = 9;
    /// <summary>
    /// Margins around the plot area: the left one holds the place labels, the top one the
    /// final-stage caption, the bottom one the round labels, and the right one has room for the
    /// name labels at the ends of highlighted lines.
    /// </summary>
    private const double TimelineChartLeftPadding = 58;
    private const double TimelineChartTopPadding = 46;
    private const double TimelineChartRightPadding = 96;
    private const double TimelineChartBottomPadding = 56;
    /// <summary>
    /// Offsets that size the shaded final-stage rectangle, its left border line and its caption
    /// relative to the plot's top edge and the first final round; FinalBandStartX has the worked
    /// numbers.
    /// </summary>
    private const double FinalBandVerticalOffset = 20;
    private const double FinalBandHeightOffset = 38;
    private const double FinalBandBorderOffset = 22;
    private const double FinalBandLabelOffset = 16;
    private const double FinalBandTextOffset = 28;
    private const double FinalBandWidthOffset = 44;
    /// <summary>
    /// Offsets that place the place labels to the left of the grid lines and the round labels above
    /// the bottom edge.
    /// </summary>
    private const double AxisLabelOffset = 14;
    private const double AxisLabelYOffset = 4;
    private const double AxisBottomLabelOffset = 18;
    /// <summary>
    /// Highlighted series get thicker lines and larger dots than the others, in addition to the
    /// full versus reduced opacity of their group.
    /// </summary>
    private const double HighlightedSeriesStrokeWidth = 3.6;
    private const double RegularSeriesStrokeWidth = 2.2;
    private const double HighlightedDotRadius = 4.4;
    private const double RegularDotRadius = 3.1;
    private const double LineEndLabelOffset = 12;
    private const double LineEndLabelYOffset = 4;
    /// <summary>
    /// Decimal places kept when running totals are compared in the ranking. Sums that differ only
    /// by floating-point noise, such as 1.1 + 2.2 against 3.3, therefore count as equal and fall
    /// through to the tie-breakers.
    /// </summary>
    private const int TimelineRankingPrecision = 3;
    /// <summary>
    /// Opacity written into the group element of each series that is not highlighted.
    /// </summary>
    private const string InactiveSeriesOpacityString = "0.22";
    /// <summary>
    /// Attribute name for this component's isolated styles. It is added with no value to most
    /// elements emitted here, including some inside raw markup strings; the SVG text elements from
    /// RenderSvgText and the markup of child components do not get it.
    /// </summary>
    private const string CssScope = "b-qo2z84c5wd";

    /// <summary>
    /// Tournament that the current state belongs to. When TournamentId differs,
    /// RefreshTimelineAsync discards all chart data and user choices before any other step. It
    /// starts as null, so the first call always resets.
    /// </summary>
    private int? lastTimelineTournamentId;
    /// <summary>
    /// Result of the last completed build: one entry per chart column, in chart order.
    /// </summary>
    private List<TimelineRoundModel> TimelineRounds { get; set; } = new();
    /// <summary>
    /// Every player the last build produced, sorted by final place and then id, each with its
    /// palette color already assigned.
    /// </summary>
    private List<TimelinePlayerSeriesModel> AllTimelinePlayers { get; set; } = new();
    /// <summary>
    /// Subset of AllTimelinePlayers that the legend and chart draw, in the same order; only
    /// UpdateVisibleTimelinePlayers and the reset paths replace it.
    /// </summary>
    private List<TimelinePlayerSeriesModel> VisibleTimelinePlayers { get; set; } = new();
    /// <summary>
    /// Ids drawn at full opacity with name labels. UpdateVisibleTimelinePlayers prunes ids that are
    /// no longer visible, and ToggleTimelineHighlight never removes the last one.
    /// </summary>
    private HashSet<int> HighlightedTimelinePlayerIds { get; } = new();
    /// <summary>
    /// Ids the user added through the search box. They survive rebuilds for the same tournament and
    /// are dropped only by RemoveCustomPlayer or a tournament change.
    /// </summary>
    private HashSet<int> CustomTimelinePlayerIds { get; } = new();
    /// <summary>
    /// Value bound to the search component. It is cleared after each add attempt, so the box
    /// empties whether or not the player was found.
    /// </summary>
    private MafiaPlayerInfoDto? PendingChartPlayer { get; set; }
    /// <summary>
    /// Counter bumped by every RefreshTimelineAsync call that starts a build; a build whose number
    /// is no longer current throws its result away.
    /// </summary>
    private int timelineBuildVersion;
    /// <summary>
    /// Key of the single open dot popover, in the form playerId:roundIndex, or null when all
    /// popovers are closed. Any recompute of the visible set closes it.
    /// </summary>
    private string? openDotPopoverKey;
    /// <summary>
    /// Series colors handed out by position in final-place order, wrapping after twelve players.
    /// </summary>
    private static readonly string[] TimelinePalette =
    {
        "#ffba49",
        "#65f3c7",
        "#7bc6ff",
        "#c2a7ff",
        "#ff8fd0",
        "#9ce75c",
        "#ff9f6e",
        "#ffd86b",
        "#f87171",
        "#38bdf8",
        "#f472b6",
        "#a3e635"
    };

    /// <summary>
    /// Declared non-null but starts as null; BuildRenderTree and the refresh path both check it
    /// before use.
    /// </summary>
    [Parameter]
    public TournamentSummaryDto TournamentSummary { get; set; } = null!;

    [Parameter]
    public int TournamentId { get; set; }

    /// <summary>
    /// Games of the tournament; only games with at least one participant count toward rounds. Null
    /// or empty clears the chart.
    /// </summary>
    [Parameter]
    public List<MafiaGameDto>? Games { get; set; }

    /// <summary>
    /// While this is true the component shows skeletons and does not build, whatever Games holds.
    /// </summary>
    [Parameter]
    public bool GamesLoading { get; set; }

    /// <summary>
    /// Set by RefreshTimelineAsync around a build; together with GamesLoading it switches both
    /// panels to skeletons.
    /// </summary>
    public bool IsTimelineLoading { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals per call site so that Blazor's diff can match elements
    /// between renders. Inside loops the same numbers repeat for each item, which is expected. New
    /// calls need their own literal numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ts-place-timeline-root");
        builder.AddAttribute(2, CssScope);

        // The whole section disappears once nothing is loading and the last build produced no
        // rounds; the root div is still rendered.
        if (TournamentSummary != null && ShouldShowTimelineSection)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "ts-place-timeline-layout");
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "ts-section ts-place-timeline-sidebar");
            builder.AddAttribute(8, CssScope);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "ts-section-header");
            builder.AddAttribute(11, CssScope);
            builder.OpenElement(12, "h3");
            builder.AddAttribute(13, "class", "ts-section-title");
            builder.AddAttribute(14, CssScope);
            builder.OpenComponent<MudBlazor.MudIcon>(15);
            builder.AddComponentParameter(16, "Icon", MudBlazor.Icons.Material.Filled.PeopleAlt);
            builder.AddComponentParameter(17, "Size", MudBlazor.Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(18, " Игроки на графике ");
            builder.CloseElement();

            // The player count appears only for a finished, non-empty visible set.
            if (!IsTimelineSkeletonVisible && VisibleTimelinePlayers.Any())
            {
                builder.OpenElement(19, "span");
                builder.AddAttribute(20, "class", "ts-section-hint");
                builder.AddAttribute(21, CssScope);
                builder.AddContent(22, $"{VisibleTimelinePlayers.Count} игроков");
                builder.CloseElement();
            }

            builder.CloseElement();

            // Loading state: one placeholder for the controls and DefaultTopCount placeholder
            // legend rows.
            if (IsTimelineSkeletonVisible)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "ts-place-timeline-controls-skeleton");
                builder.AddAttribute(25, CssScope);
                builder.OpenComponent<MudBlazor.MudSkeleton>(26);
                builder.AddComponentParameter(27, "Width", "320px");
                builder.AddComponentParameter(28, "Height", "42px");
                builder.AddComponentParameter(29, "SkeletonType", MudBlazor.SkeletonType.Rectangle);
                builder.AddComponentParameter(30, "Animation", MudBlazor.Animation.Wave);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "ts-place-timeline-legend-grid");
                builder.AddAttribute(34, CssScope);

                for (var index = 0; index < DefaultTopCount; index++)
                {
                    builder.OpenElement(35, "div");
                    builder.AddAttribute(36, "class", "ts-place-timeline-legend-skeleton");
                    builder.AddAttribute(37, CssScope);
                    builder.OpenComponent<MudBlazor.MudSkeleton>(38);
                    builder.AddComponentParameter(39, "Width", "14px");
                    builder.AddComponentParameter(40, "Height", "14px");
                    builder.AddComponentParameter(41, "SkeletonType", MudBlazor.SkeletonType.Circle);
                    builder.AddComponentParameter(42, "Animation", MudBlazor.Animation.Wave);
                    builder.CloseComponent();
                    builder.OpenComponent<MudBlazor.MudSkeleton>(44);
                    builder.AddComponentParameter(45, "Width", "42px");
                    builder.AddComponentParameter(46, "Height", "42px");
                    builder.AddComponentParameter(47, "SkeletonType", MudBlazor.SkeletonType.Circle);
                    builder.AddComponentParameter(48, "Animation", MudBlazor.Animation.Wave);
                    builder.CloseComponent();
                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "ts-place-timeline-legend-skeleton-copy");
                    builder.AddAttribute(52, CssScope);
                    builder.OpenComponent<MudBlazor.MudSkeleton>(53);
                    builder.AddComponentParameter(54, "Width", "100%");
                    builder.AddComponentParameter(55, "Height", "14px");
                    builder.AddComponentParameter(56, "SkeletonType", MudBlazor.SkeletonType.Text);
                    builder.AddComponentParameter(57, "Animation", MudBlazor.Animation.Wave);
                    builder.CloseComponent();
                    builder.OpenComponent<MudBlazor.MudSkeleton>(59);
                    builder.AddComponentParameter(60, "Width", "80px");
                    builder.AddComponentParameter(61, "Height", "14px");
                    builder.AddComponentParameter(62, "SkeletonType", MudBlazor.SkeletonType.Text);
                    builder.AddComponentParameter(63, "Animation", MudBlazor.Animation.Wave);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", "ts-place-timeline-sidebar-content");
                builder.AddAttribute(66, CssScope);

                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "ts-place-timeline-legend-grid");
                builder.AddAttribute(69, CssScope);

                foreach (var playerSeries in VisibleTimelinePlayers)
                {
                    // Highlighted players' legend buttons get the active class; clicking a button
                    // toggles that player's highlight.
                    var legendItemClass = HighlightedTimelinePlayerIds.Contains(playerSeries.PlayerId)
                        ? "ts-place-timeline-legend-item ts-place-timeline-legend-item-active"
                        : "ts-place-timeline-legend-item";

                    builder.OpenElement(70, "button");
                    builder.AddAttribute(71, "type", "button");
                    builder.AddAttribute(72, "class", legendItemClass);
                    // The lambda captures this iteration's playerSeries, so each button toggles
                    // its own player.
                    builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleTimelineHighlight(playerSeries.PlayerId)));
                    builder.AddAttribute(74, CssScope);

                    builder.OpenElement(75, "span");
                    builder.AddAttribute(76, "class", "ts-place-timeline-legend-color");
                    builder.AddAttribute(77, "style", "background:" + playerSeries.Color);
                    builder.AddAttribute(78, CssScope);
                    builder.CloseElement();

                    // Falls back to initials when the player has no avatar URL, as the popover
                    // further down does.
                    if (!string.IsNullOrWhiteSpace(playerSeries.Player?.AvatarUrl))
                    {
                        builder.OpenElement(79, "img");
                        builder.AddAttribute(80, "class", "ts-place-timeline-legend-avatar-image");
                        builder.AddAttribute(81, "src", playerSeries.Player.AvatarUrl);
                        builder.AddAttribute(82, "alt", playerSeries.PlayerName);
                        builder.AddAttribute(83, "loading", "lazy");
                        builder.AddAttribute(84, CssScope);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(85, "span");
                        builder.AddAttribute(86, "class", "ts-place-timeline-legend-avatar");
                        builder.AddAttribute(87, CssScope);
                        builder.AddContent(88, GetPlayerInitials(playerSeries.PlayerName));
                        builder.CloseElement();
                    }

                    builder.OpenElement(89, "span");
                    builder.AddAttribute(90, "class", "ts-place-timeline-legend-copy");
                    builder.AddAttribute(91, CssScope);
                    builder.OpenElement(92, "span");
                    builder.AddAttribute(93, "class", "ts-place-timeline-legend-name");
                    builder.AddAttribute(94, CssScope);
                    builder.AddContent(95, playerSeries.PlayerName);
                    builder.CloseElement();
                    builder.OpenElement(97, "span");
                    builder.AddAttribute(98, "class", "ts-place-timeline-legend-meta");
                    builder.AddAttribute(99, CssScope);
                    // Meta line: final place, then final points with three decimals in invariant
                    // culture, for example #4 · 12.350.
                    builder.AddContent(100, $"#{playerSeries.FinalPlace} · {playerSeries.FinalPoints.ToString("F3", CultureInfo.InvariantCulture)}");
                    builder.CloseElement();
                    builder.CloseElement();

                    // Marks players who are shown because the user added them;
                    // UpdateVisibleTimelinePlayers sets IsCustom.
                    if (playerSeries.IsCustom)
                    {
                        builder.AddMarkupContent(101, "<span class=\"ts-place-timeline-legend-badge\" " + CssScope + ">вручную</span>");
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();

                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "ts-place-timeline-premium-controls");
                builder.AddAttribute(105, CssScope);

                builder.OpenElement(106, "div");
                builder.AddAttribute(107, "class", "ts-place-timeline-add-player");
                builder.AddAttribute(108, CssScope);
                // Search control for adding a player. It is disabled without a subscription, and
                // OnPendingChartPlayerChanged checks the subscription again before adding.
                builder.OpenComponent<SubscriptionLockWrapper>(109);
                builder.AddAttribute(110, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<SearchPlayerComponent>(111);
                    childBuilder.AddComponentParameter(112, "PlayerInfo", PendingChartPlayer);
                    childBuilder.AddComponentParameter(113, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, OnPendingChartPlayerChanged));
                    childBuilder.AddComponentParameter(114, "Label", "Добавить игрока");
                    childBuilder.AddComponentParameter(115, "Variant", MudBlazor.Variant.Outlined);
                    childBuilder.AddComponentParameter(116, "Class", "ts-place-timeline-player-search");
                    childBuilder.AddComponentParameter(117, "Disabled", !CheckSubscribed());
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                // Removable chips for manual additions. They come from AllTimelinePlayers, so an
                // id the current build does not contain shows no chip.
                if (CustomTimelinePlayers.Any())
                {
                    builder.OpenElement(118, "div");
                    builder.AddAttribute(119, "class", "ts-place-timeline-custom-list");
                    builder.AddAttribute(120, CssScope);

                    foreach (var playerSeries in CustomTimelinePlayers)
                    {
                        builder.OpenElement(121, "button");
                        builder.AddAttribute(122, "type", "button");
                        builder.AddAttribute(123, "class", "ts-place-timeline-custom-chip");
                        // Clicking a chip removes the player from both the manual set and the
                        // highlighted set.
                        builder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveCustomPlayer(playerSeries.PlayerId)));
                        builder.AddAttribute(125, CssScope);
                        builder.OpenElement(126, "span");
                        builder.AddAttribute(127, CssScope);
                        builder.AddContent(128, playerSeries.PlayerName);
                        builder.CloseElement();
                        builder.OpenComponent<MudBlazor.MudIcon>(130);
                        builder.AddComponentParameter(131, "Icon", MudBlazor.Icons.Material.Filled.Close);
                        builder.AddComponentParameter(132, "Size", MudBlazor.Size.Small);
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "ts-section ts-place-timeline-main");
            builder.AddAttribute(136, CssScope);

            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "ts-section-header");
            builder.AddAttribute(139, CssScope);
            builder.OpenElement(140, "h3");
            builder.AddAttribute(141, "class", "ts-section-title");
            builder.AddAttribute(142, CssScope);
            builder.OpenComponent<MudBlazor.MudIcon>(143);
            builder.AddComponentParameter(144, "Icon", MudBlazor.Icons.Material.Filled.ShowChart);
            builder.AddComponentParameter(145, "Size", MudBlazor.Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(146, " Как менялось место после каждой игры ");
            builder.CloseElement();
            builder.CloseElement();

            // The chart skeleton matches the sidebar because both branches test
            // IsTimelineSkeletonVisible.
            if (IsTimelineSkeletonVisible)
            {
                builder.OpenElement(147, "div");
                builder.AddAttribute(148, "class", "ts-place-timeline-chart-skeleton");
                builder.AddAttribute(149, CssScope);
                builder.OpenElement(150, "div");
                builder.AddAttribute(151, "class", "ts-place-timeline-chart-skeleton-grid");
                builder.AddAttribute(152, CssScope);

                for (var rowIndex = 0; rowIndex < TimelineSkeletonRowsCount; rowIndex++)
                {
                    builder.OpenComponent<MudBlazor.MudSkeleton>(153);
                    builder.AddComponentParameter(154, "Width", "100%");
                    builder.AddComponentParameter(155, "Height", "1px");
                    builder.AddComponentParameter(156, "SkeletonType", MudBlazor.SkeletonType.Rectangle);
                    builder.AddComponentParameter(157, "Animation", MudBlazor.Animation.Wave);
                    builder.CloseComponent();
                }

                builder.CloseElement();
                builder.OpenElement(159, "div");
                builder.AddAttribute(160, "class", "ts-place-timeline-chart-skeleton-lines");
                builder.AddAttribute(161, CssScope);
                builder.OpenComponent<MudBlazor.MudSkeleton>(162);
                builder.AddComponentParameter(163, "Width", "100%");
                builder.AddComponentParameter(164, "Height", "100px");
                builder.AddComponentParameter(165, "SkeletonType", MudBlazor.SkeletonType.Rectangle);
                builder.AddComponentParameter(166, "Animation", MudBlazor.Animation.Wave);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (TimelineRounds.Any() && VisibleTimelinePlayers.Any())
            {
                // Reached only when there are rounds and at least one visible player; otherwise
                // the main panel keeps just its header.
                builder.OpenElement(167, "div");
                builder.AddAttribute(168, "class", "ts-place-timeline-chart-shell");
                builder.AddAttribute(169, CssScope);
                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "ts-place-timeline-chart-scroll");
                builder.AddAttribute(172, CssScope);
                builder.OpenElement(173, "div");
                builder.AddAttribute(174, "class", "ts-place-timeline-chart-surface");
                // Sizes the surface that contains both the SVG and the dot layer; see
                // ChartSurfaceStyle.
                builder.AddAttribute(175, "style", ChartSurfaceStyle);
                builder.AddAttribute(176, CssScope);

                builder.OpenElement(177, "svg");
                builder.AddAttribute(178, "class", "ts-place-timeline-svg");
                builder.AddAttribute(179, "viewBox", ChartViewBox);
                builder.AddAttribute(180, "role", "img");
                builder.AddAttribute(181, "aria-label", "График изменения места участников турнира после каждой игры");
                builder.AddAttribute(182, CssScope);

                // Shaded band behind the final rounds, with a left border and a caption above the
                // plot. It is drawn first, so series lines paint on top of it.
                if (HasFinalRounds)
                {
                    builder.OpenElement(183, "rect");
                    builder.AddAttribute(184, "class", "ts-place-timeline-final-band");
                    builder.AddAttribute(185, "x", FormatChartNumber(FinalBandStartX));
                    // With a top padding of 46 the band starts at y 26 and is ChartPlotHeight + 38
                    // tall, so it reaches 18 units below the plot's bottom edge.
                    builder.AddAttribute(186, "y", FormatChartNumber(TimelineChartTopPadding - FinalBandVerticalOffset));
                    builder.AddAttribute(187, "width", FormatChartNumber(FinalBandWidth));
                    builder.AddAttribute(188, "height", FormatChartNumber(ChartPlotHeight + FinalBandHeightOffset));
                    builder.AddAttribute(189, "rx", "18");
                    builder.AddAttribute(190, CssScope);
                    builder.CloseElement();
                    builder.OpenElement(192, "line");
                    builder.AddAttribute(193, "class", "ts-place-timeline-final-border");
                    builder.AddAttribute(194, "x1", FormatChartNumber(FinalBandStartX));
                    // The border runs from y 24 down to 20 units below the plot, slightly longer
                    // than the band at the top.
                    builder.AddAttribute(195, "y1", FormatChartNumber(TimelineChartTopPadding - FinalBandBorderOffset));
                    builder.AddAttribute(196, "x2", FormatChartNumber(FinalBandStartX));
                    builder.AddAttribute(197, "y2", FormatChartNumber(TimelineChartTopPadding + ChartPlotHeight + FinalBandVerticalOffset));
                    builder.AddAttribute(198, CssScope);
                    builder.CloseElement();
                    // Caption placed 16 units right of the band start, at y 18.
                    builder.AddContent(199, RenderSvgText(
                        "ts-place-timeline-final-label",
                        FinalBandStartX + FinalBandLabelOffset,
                        TimelineChartTopPadding - FinalBandTextOffset,
                        "Финальные столы"));
                }

                // One horizontal grid line and one right-aligned label for each place from
                // GetYAxisPlaces; places up to 10 get the strong style.
                foreach (var place in YAxisPlaces)
                {
                    builder.OpenElement(200, "line");
                    builder.AddAttribute(201, "class", place <= DefaultTopCount
                        ? "ts-place-timeline-grid-line ts-place-timeline-grid-line-strong"
                        : "ts-place-timeline-grid-line");
                    builder.AddAttribute(202, "x1", FormatChartNumber(TimelineChartLeftPadding));
                    builder.AddAttribute(203, "y1", FormatChartNumber(GetChartY(place)));
                    builder.AddAttribute(204, "x2", FormatChartNumber(ChartWidth - TimelineChartRightPadding));
                    builder.AddAttribute(205, "y2", FormatChartNumber(GetChartY(place)));
                    builder.AddAttribute(206, CssScope);
                    builder.CloseElement();
                    builder.AddContent(207, RenderSvgText(
                        "ts-place-timeline-axis-label ts-place-timeline-axis-label-y",
                        TimelineChartLeftPadding - AxisLabelOffset,
                        GetChartY(place) + AxisLabelYOffset,
                        $"#{place}",
                        "end"));
                }

                // Each series is a group with one opacity: full for highlighted players, 0.22
                // otherwise. Inside the group, a shadow polyline and a colored polyline share the
                // same points, followed by one dot per round and, when highlighted, the player's
                // name after the last point.
                foreach (var playerSeries in VisibleTimelinePlayers)
                {
                    var isHighlighted = HighlightedTimelinePlayerIds.Contains(playerSeries.PlayerId);
                    // This is -1 for an empty series; the name label below is guarded by
                    // Places.Count > 0.
                    var lastRoundIndex = playerSeries.Places.Count - 1;
                    var opacity = isHighlighted ? "1" : InactiveSeriesOpacityString;
                    var strokeWidth = isHighlighted ? HighlightedSeriesStrokeWidth : RegularSeriesStrokeWidth;

                    builder.OpenElement(208, "g");
                    builder.AddAttribute(209, "opacity", opacity);
                    builder.AddAttribute(210, CssScope);
                    builder.OpenElement(211, "polyline");
                    builder.AddAttribute(212, "class", "ts-place-timeline-series-shadow");
                    // The points string is built twice, once for each polyline.
                    builder.AddAttribute(213, "points", GetSeriesPoints(playerSeries));
                    builder.AddAttribute(214, CssScope);
                    builder.CloseElement();
                    builder.OpenElement(216, "polyline");
                    builder.AddAttribute(217, "class", "ts-place-timeline-series-line");
                    builder.AddAttribute(218, "style", "stroke:" + playerSeries.Color + ";stroke-width:" + FormatChartNumber(strokeWidth));
                    builder.AddAttribute(219, "points", GetSeriesPoints(playerSeries));
                    builder.AddAttribute(220, CssScope);
                    builder.CloseElement();

                    // Places holds one entry per round, from the first round up to the player's
                    // last played round, so the list index is the round index passed to GetChartX.
                    for (var roundIndex = 0; roundIndex < playerSeries.Places.Count; roundIndex++)
                    {
                        var dotRadius = isHighlighted ? HighlightedDotRadius : RegularDotRadius;
                        builder.OpenElement(221, "circle");
                        builder.AddAttribute(222, "class", "ts-place-timeline-series-dot");
                        builder.AddAttribute(223, "cx", FormatChartNumber(GetChartX(roundIndex)));
                        builder.AddAttribute(224, "cy", FormatChartNumber(GetChartY(playerSeries.Places[roundIndex])));
                        builder.AddAttribute(225, "r", FormatChartNumber(dotRadius));
                        builder.AddAttribute(226, "fill", playerSeries.Color);
                        builder.AddAttribute(227, CssScope);
                        builder.CloseElement();
                    }

                    // Name label 12 units to the right of and 4 below the last point, in the
                    // series color.
                    if (isHighlighted && playerSeries.Places.Count > 0)
                    {
                        builder.AddContent(228, RenderSvgText(
                            "ts-place-timeline-line-end-label",
                            GetChartX(lastRoundIndex) + LineEndLabelOffset,
                            GetChartY(playerSeries.Places[^1]) + LineEndLabelYOffset,
                            playerSeries.PlayerName,
                            null,
                            playerSeries.Color));
                    }

                    builder.CloseElement();
                }

                // Round labels are centered under each column, 18 units above the chart's bottom
                // edge.
                for (var roundIndex = 0; roundIndex < TimelineRounds.Count; roundIndex++)
                {
                    builder.AddContent(229, RenderSvgText(
                        "ts-place-timeline-axis-label",
                        GetChartX(roundIndex),
                        ChartHeight - AxisBottomLabelOffset,
                        TimelineRounds[roundIndex].Label,
                        "middle"));
                }

                builder.CloseElement();

                // The SVG dots have no handlers. Clicks are handled by this HTML layer, which
                // holds a button and a popover for each snapshot.
                builder.OpenElement(231, "div");
                builder.AddAttribute(232, "class", "ts-place-timeline-dots-layer");
                builder.AddAttribute(233, CssScope);

                foreach (var playerSeries in VisibleTimelinePlayers)
                {
                    // RoundSnapshots has the same length as Places, so each drawn dot gets exactly
                    // one hitbox here.
                    foreach (var snapshot in playerSeries.RoundSnapshots)
                    {
                        var dotPopoverKey = GetDotPopoverKey(playerSeries.PlayerId, snapshot.RoundIndex);

                        builder.OpenElement(234, "div");
                        builder.AddAttribute(235, "class", "ts-place-timeline-dot-anchor");
                        // Positions the anchor in percent of the chart size; see
                        // GetDotAnchorStyle.
                        builder.AddAttribute(236, "style", GetDotAnchorStyle(snapshot.RoundIndex, snapshot.Place));
                        builder.AddAttribute(237, CssScope);
                        builder.OpenElement(238, "button");
                        builder.AddAttribute(239, "type", "button");
                        builder.AddAttribute(240, "class", "ts-place-timeline-dot-hitbox");
                        // The key is computed before the lambda, so each button toggles its own
                        // popover; clicking the open one closes it.
                        builder.AddAttribute(241, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDotPopover(dotPopoverKey)));
                        builder.AddAttribute(242, "aria-label", GetDotAriaLabel(playerSeries, snapshot));
                        builder.AddAttribute(243, CssScope);
                        builder.CloseElement();

                        builder.OpenComponent<MudBlazor.MudPopover>(245);
                        // Every dot has its own popover component, and at most one is open because
                        // only one key is stored.
                        builder.AddComponentParameter(246, "Open", openDotPopoverKey == dotPopoverKey);
                        builder.AddComponentParameter(247, "OverflowBehavior", MudBlazor.OverflowBehavior.FlipOnOpen);
                        builder.AddComponentParameter(248, "Class", "ts-place-timeline-dot-popover");
                        builder.AddAttribute(249, "ChildContent", (RenderFragment)(popoverBuilder =>
                        {
                            popoverBuilder.OpenElement(250, "div");
                            popoverBuilder.AddAttribute(251, "class", "ts-place-timeline-dot-popover-content");
                            popoverBuilder.AddAttribute(252, CssScope);

                            popoverBuilder.OpenElement(253, "div");
                            popoverBuilder.AddAttribute(254, "class", "ts-place-timeline-dot-popover-header");
                            popoverBuilder.AddAttribute(255, CssScope);
                            popoverBuilder.OpenElement(256, "span");
                            popoverBuilder.AddAttribute(257, CssScope);
                            popoverBuilder.AddContent(258, snapshot.RoundLabel);
                            popoverBuilder.CloseElement();
                            popoverBuilder.OpenComponent<MudBlazor.MudIconButton>(260);
                            popoverBuilder.AddComponentParameter(261, "Icon", MudBlazor.Icons.Material.Filled.Close);
                            popoverBuilder.AddComponentParameter(262, "Size", MudBlazor.Size.Small);
                            popoverBuilder.AddComponentParameter(263, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDotPopover));
                            popoverBuilder.CloseComponent();
                            popoverBuilder.CloseElement();

                            popoverBuilder.OpenElement(265, "div");
                            popoverBuilder.AddAttribute(266, "class", "ts-place-timeline-dot-popover-player");
                            popoverBuilder.AddAttribute(267, CssScope);

                            if (!string.IsNullOrWhiteSpace(playerSeries.Player?.AvatarUrl))
                            {
                                popoverBuilder.OpenElement(268, "img");
                                popoverBuilder.AddAttribute(269, "class", "ts-place-timeline-dot-popover-avatar");
                                popoverBuilder.AddAttribute(270, "src", playerSeries.Player.AvatarUrl);
                                popoverBuilder.AddAttribute(271, "alt", playerSeries.PlayerName);
                                popoverBuilder.AddAttribute(272, "loading", "lazy");
                                popoverBuilder.AddAttribute(273, CssScope);
                                popoverBuilder.CloseElement();
                            }
                            else
                            {
                                popoverBuilder.OpenElement(274, "span");
                                popoverBuilder.AddAttribute(275, "class", "ts-place-timeline-dot-popover-avatar ts-place-timeline-dot-popover-avatar-fallback");
                                popoverBuilder.AddAttribute(276, CssScope);
                                popoverBuilder.AddContent(277, GetPlayerInitials(playerSeries.PlayerName));
                                popoverBuilder.CloseElement();
                            }

                            popoverBuilder.OpenElement(278, "div");
                            popoverBuilder.AddAttribute(279, "class", "ts-place-timeline-dot-popover-player-copy");
                            popoverBuilder.AddAttribute(280, CssScope);
                            popoverBuilder.OpenElement(281, "span");
                            popoverBuilder.AddAttribute(282, "class", "ts-place-timeline-dot-popover-player-name");
                            popoverBuilder.AddAttribute(283, CssScope);
                            popoverBuilder.AddContent(284, playerSeries.PlayerName);
                            popoverBuilder.CloseElement();
                            popoverBuilder.OpenElement(286, "span");
                            popoverBuilder.AddAttribute(287, "class", "ts-place-timeline-dot-popover-player-meta");
                            popoverBuilder.AddAttribute(288, CssScope);
                            // Shows the stage and the role from the player's first participant
                            // record in that round, or the placeholder role when the player did
                            // not play that round.
                            popoverBuilder.AddContent(289, snapshot.IsFinal ? "Финальный этап" : "Основной этап");
                            popoverBuilder.AddMarkupContent(290, " · ");
                            popoverBuilder.AddContent(291, snapshot.Role);
                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();

                            popoverBuilder.OpenElement(293, "div");
                            popoverBuilder.AddAttribute(294, "class", "ts-place-timeline-dot-popover-metrics");
                            popoverBuilder.AddAttribute(295, CssScope);

                            popoverBuilder.OpenElement(296, "div");
                            popoverBuilder.AddAttribute(297, "class", "ts-place-timeline-dot-popover-metric");
                            popoverBuilder.AddAttribute(298, CssScope);
                            popoverBuilder.AddMarkupContent(299, "<span " + CssScope + ">Место</span>\n");
                            popoverBuilder.OpenElement(300, "strong");
                            popoverBuilder.AddAttribute(301, CssScope);
                            popoverBuilder.AddContent(302, "#");
                            popoverBuilder.AddContent(303, snapshot.Place);
                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();

                            popoverBuilder.OpenElement(305, "div");
                            popoverBuilder.AddAttribute(306, "class", "ts-place-timeline-dot-popover-metric");
                            popoverBuilder.AddAttribute(307, CssScope);
                            popoverBuilder.AddMarkupContent(308, "<span " + CssScope + ">Сумма очков</span>\n");
                            popoverBuilder.OpenElement(309, "strong");
                            popoverBuilder.AddAttribute(310, CssScope);
                            popoverBuilder.AddContent(311, snapshot.TotalPoints.ToString("F3", CultureInfo.InvariantCulture));
                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();

                            popoverBuilder.OpenElement(313, "div");
                            popoverBuilder.AddAttribute(314, "class", "ts-place-timeline-dot-popover-metric");
                            popoverBuilder.AddAttribute(315, CssScope);
                            popoverBuilder.AddMarkupContent(316, "<span " + CssScope + ">Доп. балл</span>\n");
                            popoverBuilder.OpenElement(317, "strong");
                            popoverBuilder.AddAttribute(318, CssScope);
                            // This value is the round's sum of the participants' TotalAddPoints,
                            // not a running total; see the snapshot construction in
                            // BuildTimelineData.
                            popoverBuilder.AddContent(319, snapshot.TotalAddPoints.ToString("F3", CultureInfo.InvariantCulture));
                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();

                            popoverBuilder.OpenElement(321, "div");
                            popoverBuilder.AddAttribute(322, "class", "ts-place-timeline-dot-popover-metric");
                            popoverBuilder.AddAttribute(323, CssScope);
                            popoverBuilder.AddMarkupContent(324, "<span " + CssScope + ">Очки за игру</span>\n");
                            popoverBuilder.OpenElement(325, "strong");
                            popoverBuilder.AddAttribute(326, CssScope);
                            popoverBuilder.AddContent(327, snapshot.RoundPoints.ToString("F3", CultureInfo.InvariantCulture));
                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();

                            popoverBuilder.CloseElement();
                            popoverBuilder.CloseElement();
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Every parameter update rebuilds the timeline from scratch when games and places are present.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        await RefreshTimelineAsync();
    }

    /// <summary>
    /// Runs three checks in order: reset, then loading, then rebuild. The reset on a tournament
    /// change comes first so that a new tournament never shows the old chart or keeps the old
    /// manual picks, even while its games are still loading.
    /// </summary>
    private async Task RefreshTimelineAsync()
    {
        if (lastTimelineTournamentId != TournamentId)
        {
            lastTimelineTournamentId = TournamentId;
            openDotPopoverKey = null;
            PendingChartPlayer = null;
            CustomTimelinePlayerIds.Clear();
            HighlightedTimelinePlayerIds.Clear();
            AllTimelinePlayers = new();
            VisibleTimelinePlayers = new();
            TimelineRounds = new();
        }

        // Only the loading flag changes here; any earlier build of the same tournament stays in
        // place behind the skeleton.
        if (GamesLoading)
        {
            IsTimelineLoading = true;
            return;
        }

        // With nothing to rank, the chart data is cleared but the manual and highlighted ids are
        // kept, so they apply again if data arrives for the same tournament.
        if (Games == null || !Games.Any() || TournamentSummary?.Places == null || !TournamentSummary.Places.Any())
        {
            IsTimelineLoading = false;
            openDotPopoverKey = null;
            AllTimelinePlayers = new();
            VisibleTimelinePlayers = new();
            TimelineRounds = new();
            return;
        }

        // The version is taken before the first await. Another call that arrives during the awaits
        // bumps it, and this call's result is then dropped at the check below.
        var buildVersion = ++timelineBuildVersion;
        IsTimelineLoading = true;
        // Renders the skeleton and lets the renderer run before the synchronous BuildTimelineData
        // call holds the thread.
        await InvokeAsync(StateHasChanged);
        await Task.Yield();

        var timelineData = BuildTimelineData();

        // A newer call has started since this one began, so its data will replace whatever this
        // one built.
        if (buildVersion != timelineBuildVersion)
        {
            return;
        }

        // AllTimelinePlayers must be set before UpdateVisibleTimelinePlayers, which reads it
        // together with the manual ids.
        TimelineRounds = timelineData.Rounds;
        AllTimelinePlayers = timelineData.Players;
        UpdateVisibleTimelinePlayers();
        IsTimelineLoading = false;
    }

    /// <summary>
    /// Pair returned by BuildTimelineData; empty lists mean there is nothing to draw.
    /// </summary>
    private sealed class TimelineDataModel
    {
        public List<TimelineRoundModel> Rounds { get; set; } = new();
        public List<TimelinePlayerSeriesModel> Players { get; set; } = new();
    }

    /// <summary>
    /// One chart column: its axis label and whether it belongs to the final stage.
    /// </summary>
    private sealed class TimelineRoundModel
    {
        public string Label { get; set; } = string.Empty;
        public bool IsFinal { get; set; }
    }

    /// <summary>
    /// One player's line, plus the data shown in the legend and the popovers.
    /// </summary>
    private sealed class TimelinePlayerSeriesModel
    {
        public MafiaPlayerInfoDto? Player { get; set; }
        public int PlayerId { get; set; }
        public string PlayerName { get; set; } = string.Empty;
        /// <summary>
        /// Official place from the summary, int.MaxValue when that place is below 1, or the last
        /// computed place for players missing from the summary.
        /// </summary>
        public int FinalPlace { get; set; }
        /// <summary>
        /// Value2 from the summary, or the running points total after the last round for players
        /// missing from it.
        /// </summary>
        public double FinalPoints { get; set; }
        public string Color { get; set; } = string.Empty;
        /// <summary>
        /// Rewritten on each UpdateVisibleTimelinePlayers call, on the shared model instance.
        /// </summary>
        public bool IsCustom { get; set; }
        /// <summary>
        /// Computed place after each round from the first round on, truncated after the player's
        /// last played round.
        /// </summary>
        public List<int> Places { get; set; } = new();
        public List<TimelineRoundSnapshotModel> RoundSnapshots { get; set; } = new();
    }

    /// <summary>
    /// State of one player after one round, kept for the dot popover and its aria label.
    /// </summary>
    private sealed class TimelineRoundSnapshotModel
    {
        /// <summary>
        /// Index of the round in TimelineRounds, used for the X position and the popover key.
        /// </summary>
        public int RoundIndex { get; set; }
        public string RoundLabel { get; set; } = string.Empty;
        public bool IsFinal { get; set; }
        public string Role { get; set; } = string.Empty;
        public int Place { get; set; }
        /// <summary>
        /// Points earned in this round only, summed over the player's participant records; 0 when
        /// the player did not play.
        /// </summary>
        public double RoundPoints { get; set; }
        public double TotalAddPoints { get; set; }
        /// <summary>
        /// Running points total after this round.
        /// </summary>
        public double TotalPoints { get; set; }
    }

    /// <summary>
    /// Turns games into ranked rounds. Every known player is ranked after every round, including
    /// rounds before their first game, using running totals; each series then keeps only the rounds
    /// up to the player's last game. Returns an empty model when there are no places or no games
    /// with participants.
    /// </summary>
    private TimelineDataModel BuildTimelineData()
    {
        if (TournamentSummary?.Places == null)
        {
            return new();
        }

        // A round is every game that shares a game number and a stage, with table number 0 marking
        // the final stage. Regular rounds come first, then finals, each ordered by game number.
        // For example, regular games 1 and 2 on tables 1 to 3 plus final games 1 and 2 on table 0
        // give four rounds: game 1, game 2, final 1, final 2.
        var groupedGames = Games?
            .Where(game => game.GameParticipants.Any())
            .GroupBy(game => new { IsFinal = game.TableNumber == 0, game.GameNumber })
            .OrderBy(group => group.Key.IsFinal ? 1 : 0)
            .ThenBy(group => group.Key.GameNumber)
            .Select(group => new
            {
                group.Key.IsFinal,
                group.Key.GameNumber,
                Games = group
                    .OrderBy(game => game.TableNumber == 0 ? int.MaxValue : game.TableNumber)
                    .ThenBy(game => game.GameId)
                    .ToList()
            })
            .ToList() ?? new();

        // With no counted games the model is empty, which hides the section once loading ends.
        if (!groupedGames.Any())
        {
            return new();
        }

        // Summary rows without a player or with a non-positive id are ignored; the rest are sorted
        // by place, with places below 1 moved to the end.
        var topPlaces = TournamentSummary.Places
            .Where(place => place.Player is not null && place.Player.PlayerId > 0)
            .OrderBy(place => place.Value < 1 ? int.MaxValue : place.Value)
            .ToList();

        // ToDictionary throws on a repeated key, so each player id may appear only once among
        // these summary rows.
        var playerInfoById = topPlaces.ToDictionary(place => place.Player!.PlayerId, place => place.Player!);
        // Places are rounded to whole numbers, and a place below 1 becomes int.MaxValue so it
        // sorts after every real place.
        var finalPlaceByPlayerId = topPlaces.ToDictionary(
            place => place.Player!.PlayerId,
            place => place.Value < 1 ? int.MaxValue : (int)Math.Round(place.Value));
        var finalPointsByPlayerId = topPlaces.ToDictionary(
            place => place.Player!.PlayerId,
            place => place.Value2);
        // Starts with every summary player and then adds anyone who took part in a counted game. A
        // summary player with no games still gets a series, which is later cut to empty.
        var orderedPlayerIds = new HashSet<int>(playerInfoById.Keys);
        foreach (var roundGroup in groupedGames)
        {
            var participants = roundGroup.Games
                .SelectMany(game => game.GameParticipants)
                .Where(participant => participant.Player is not null && participant.Player.PlayerId > 0);

            foreach (var participant in participants)
            {
                orderedPlayerIds.Add(participant.Player!.PlayerId);

                // Summary player info takes precedence over participant info for the same id.
                if (!playerInfoById.ContainsKey(participant.Player.PlayerId))
                {
                    playerInfoById[participant.Player.PlayerId] = participant.Player;
                }
            }
        }

        // HashSet order carries no meaning, so the ids are sorted here: by final place with
        // unknown places last, then by id.
        var orderedPlayers = orderedPlayerIds
            .OrderBy(playerId => finalPlaceByPlayerId.GetValueOrDefault(playerId, int.MaxValue))
            .ThenBy(playerId => playerId)
            .ToList();

        // Per-player accumulators keyed by every id in orderedPlayers. Participants below come
        // from the same filtered games that filled orderedPlayerIds, so the indexers never miss.
        var cumulativePointsByPlayerId = orderedPlayers.ToDictionary(playerId => playerId, _ => 0d);
        var cumulativeAddPointsByPlayerId = orderedPlayers.ToDictionary(playerId => playerId, _ => 0d);
        // Index of the last round each player took part in, or -1 before they play; used at the
        // end to trim the series.
        var lastPlayedRoundIndexByPlayerId = orderedPlayers.ToDictionary(playerId => playerId, _ => -1);
        var placeHistoryByPlayerId = orderedPlayers.ToDictionary(playerId => playerId, _ => new List<int>());
        var roundSnapshotsByPlayerId = orderedPlayers.ToDictionary(playerId => playerId, _ => new List<TimelineRoundSnapshotModel>());
        var timelineRounds = new List<TimelineRoundModel>();
        // Regular and final rounds are numbered separately for their labels, so the regular rounds
        // count from 1 and the finals count from 1 again.
        var regularGameNumber = 0;
        var finalGameNumber = 0;

        foreach (var roundGroup in groupedGames)
        {
            // The round index equals the number of rounds already added, so it matches this
            // round's position in TimelineRounds.
            var roundIndex = timelineRounds.Count;
            string roundLabel;
            if (roundGroup.IsFinal)
            {
                finalGameNumber++;
                roundLabel = $"Финал {finalGameNumber}";
            }
            else
            {
                regularGameNumber++;
                roundLabel = $"Игра {regularGameNumber}";
            }
            // Collects each player's records across the round's tables. Games were ordered with
            // numbered tables ascending, table 0 last and then by GameId, which decides whose
            // record FirstOrDefault finds below.
            var participantsByPlayerId = roundGroup.Games
                .SelectMany(game => game.GameParticipants)
                .Where(participant => participant.Player is not null && participant.Player.PlayerId > 0)
                .GroupBy(participant => participant.Player!.PlayerId)
                .ToDictionary(group => group.Key, group => group.ToList());
            // Round points are the sum of GetTimelineGamePoints over those records; add points
            // separately sum each record's TotalAddPoints.
            var roundPointsByPlayerId = participantsByPlayerId.ToDictionary(
                entry => entry.Key,
                entry => entry.Value.Sum(GetTimelineGamePoints));
            var roundAddPointsByPlayerId = participantsByPlayerId.ToDictionary(
                entry => entry.Key,
                entry => entry.Value.Sum(participant => participant.TotalAddPoints));

            // Every participant of the round counts as having played it, whatever their points.
            foreach (var playerId in roundPointsByPlayerId.Keys)
            {
                lastPlayedRoundIndexByPlayerId[playerId] = roundIndex;
            }

            foreach (var pointsEntry in roundPointsByPlayerId)
            {
                cumulativePointsByPlayerId[pointsEntry.Key] += pointsEntry.Value;
            }

            foreach (var addPointsEntry in roundAddPointsByPlayerId)
            {
                cumulativeAddPointsByPlayerId[addPointsEntry.Key] += addPointsEntry.Value;
            }

            // Ranks every known player, not just this round's participants: higher running points
            // first, then higher running add points, then better official final place, then lower
            // id. Example: two players tied at 4.500 points and 0.300 add points are ordered by
            // their summary places, so the one placed higher officially gets the better place
            // here.
            var roundRankedPlayers = orderedPlayers
                .OrderByDescending(playerId => Math.Round(cumulativePointsByPlayerId[playerId], TimelineRankingPrecision, MidpointRounding.AwayFromZero))
                .ThenByDescending(playerId => Math.Round(cumulativeAddPointsByPlayerId[playerId], TimelineRankingPrecision, MidpointRounding.AwayFromZero))
                .ThenBy(playerId => finalPlaceByPlayerId.GetValueOrDefault(playerId, int.MaxValue))
                .ThenBy(playerId => playerId)
                .ToList();

            // Places run consecutively from 1 with no shared places, and each player gets exactly
            // one history entry and one snapshot per round.
            for (var placeIndex = 0; placeIndex < roundRankedPlayers.Count; placeIndex++)
            {
                var playerId = roundRankedPlayers[placeIndex];
                var actualPlace = placeIndex + 1;
                // Null for players absent from the round, which yields the placeholder role below.
                var gameParticipant = participantsByPlayerId.GetValueOrDefault(playerId)?.FirstOrDefault();
                placeHistoryByPlayerId[playerId].Add(actualPlace);
                // RoundPoints and TotalAddPoints hold this round's values, or 0 when the player is
                // absent; TotalPoints holds the running total.
                roundSnapshotsByPlayerId[playerId].Add(new TimelineRoundSnapshotModel
                {
                    RoundIndex = roundIndex,
                    RoundLabel = roundLabel,
                    IsFinal = roundGroup.IsFinal,
                    Role = gameParticipant?.RoleToString() ?? "Не играл",
                    Place = actualPlace,
                    RoundPoints = roundPointsByPlayerId.GetValueOrDefault(playerId),
                    TotalAddPoints = roundAddPointsByPlayerId.GetValueOrDefault(playerId),
                    TotalPoints = cumulativePointsByPlayerId[playerId]
                });
            }

            timelineRounds.Add(new TimelineRoundModel
            {
                Label = roundLabel,
                IsFinal = roundGroup.IsFinal
            });
        }

        // Builds one series per player and sorts them by final place, then id; this order is also
        // the order of AllTimelinePlayers and of the color assignment.
        var timelinePlayers = orderedPlayers
            .Select(playerId =>
            {
                // The summary place takes precedence when present; otherwise the place after the
                // final round is used, or the player count if the history is empty.
                var finalPlace = finalPlaceByPlayerId.GetValueOrDefault(playerId, placeHistoryByPlayerId[playerId].LastOrDefault() == default
                    ? orderedPlayers.Count
                    : placeHistoryByPlayerId[playerId].Last());

                // Series end at the player's last played round. A player who played rounds 0 to 4
                // of 8 keeps five places and five snapshots, and a player who never played gets
                // empty lists. Rounds before a player's first game are kept.
                return new TimelinePlayerSeriesModel
                {
                    Player = playerInfoById.GetValueOrDefault(playerId),
                    PlayerId = playerId,
                    PlayerName = playerInfoById.GetValueOrDefault(playerId)?.Name ?? $"Игрок {playerId}",
                    FinalPlace = finalPlace,
                    FinalPoints = finalPointsByPlayerId.GetValueOrDefault(playerId, cumulativePointsByPlayerId[playerId]),
                    Places = lastPlayedRoundIndexByPlayerId[playerId] >= 0
                        ? placeHistoryByPlayerId[playerId].Take(lastPlayedRoundIndexByPlayerId[playerId] + 1).ToList()
                        : new(),
                    RoundSnapshots = lastPlayedRoundIndexByPlayerId[playerId] >= 0
                        ? roundSnapshotsByPlayerId[playerId].Take(lastPlayedRoundIndexByPlayerId[playerId] + 1).ToList()
                        : new()
                };
            })
            .OrderBy(player => player.FinalPlace)
            .ThenBy(player => player.PlayerId)
            .ToList();

        // Colors follow position in this order, so the player at index 14 gets palette entry 14 %
        // 12 = 2. A rebuild that changes the order can change a player's color.
        for (var index = 0; index < timelinePlayers.Count; index++)
        {
            timelinePlayers[index].Color = TimelinePalette[index % TimelinePalette.Length];
        }

        return new()
        {
            Rounds = timelineRounds,
            Players = timelinePlayers
        };
    }

    /// <summary>
    /// Recomputes the visible set from AllTimelinePlayers and the manual ids, then repairs the
    /// highlights. Every call closes the open popover.
    /// </summary>
    private void UpdateVisibleTimelinePlayers()
    {
        openDotPopoverKey = null;

        if (!AllTimelinePlayers.Any())
        {
            VisibleTimelinePlayers = new();
            HighlightedTimelinePlayerIds.Clear();
            return;
        }

        // Default set: final place from 1 to 10 and at least one point on the chart. Players whose
        // final place is int.MaxValue never pass.
        var visiblePlayerIds = AllTimelinePlayers
            .Where(player => player.FinalPlace > 0 && player.FinalPlace <= DefaultTopCount && player.Places.Count > 0)
            .Select(player => player.PlayerId)
            .ToHashSet();

        // Manual ids are added only if the current build knows them. Unknown ids stay stored and
        // reappear if a later build includes them.
        foreach (var extraPlayerId in CustomTimelinePlayerIds
                     .Where(playerId => AllTimelinePlayers.Any(player => player.PlayerId == playerId)))
        {
            visiblePlayerIds.Add(extraPlayerId);
        }

        // Filtering AllTimelinePlayers keeps its final-place order and its colors.
        VisibleTimelinePlayers = AllTimelinePlayers
            .Where(player => visiblePlayerIds.Contains(player.PlayerId))
            .Select(player =>
            {
                // Sets the flag on the shared instance, so a top-10 player who was also added
                // manually shows the badge too.
                player.IsCustom = CustomTimelinePlayerIds.Contains(player.PlayerId);
                return player;
            })
            .ToList();

        // Highlights of players who left the view are dropped. If none remain, the first three
        // visible players are highlighted, or none when nothing is visible.
        HighlightedTimelinePlayerIds.RemoveWhere(playerId => !visiblePlayerIds.Contains(playerId));

        if (!HighlightedTimelinePlayerIds.Any())
        {
            foreach (var playerId in VisibleTimelinePlayers.Take(DefaultHighlightedPlayersCount).Select(player => player.PlayerId))
            {
                HighlightedTimelinePlayerIds.Add(playerId);
            }
        }
    }

    /// <summary>
    /// Called by the search component when its player changes. The value is stored first so it
    /// flows back to the search component's PlayerInfo; adding happens at once only for a non-null
    /// player and a subscribed user.
    /// </summary>
    private void OnPendingChartPlayerChanged(MafiaPlayerInfoDto? playerInfo)
    {
        PendingChartPlayer = playerInfo;

        if (playerInfo == null || !CheckSubscribed())
        {
            return;
        }

        AddPendingPlayerToTimeline();
    }

    /// <summary>
    /// Adds the pending player only if the current build contains them, and otherwise warns through
    /// the snackbar. Both paths clear the pending value.
    /// </summary>
    private void AddPendingPlayerToTimeline()
    {
        if (PendingChartPlayer is null)
        {
            return;
        }

        if (!AllTimelinePlayers.Any(player => player.PlayerId == PendingChartPlayer.PlayerId))
        {
            Snackbar.Add("Игрок не найден в результатах игр турнира.", MudBlazor.Severity.Warning);
            PendingChartPlayer = null;
            return;
        }

        // A new manual player is highlighted right away, in addition to any existing highlights.
        CustomTimelinePlayerIds.Add(PendingChartPlayer.PlayerId);
        HighlightedTimelinePlayerIds.Add(PendingChartPlayer.PlayerId);
        PendingChartPlayer = null;

        UpdateVisibleTimelinePlayers();
        StateHasChanged();
    }

    /// <summary>
    /// A removed player who is also in the top 10 stays visible but loses the highlight; if that
    /// empties the highlighted set, the default three return.
    /// </summary>
    private void RemoveCustomPlayer(int playerId)
    {
        CustomTimelinePlayerIds.Remove(playerId);
        HighlightedTimelinePlayerIds.Remove(playerId);
        UpdateVisibleTimelinePlayers();
        StateHasChanged();
    }

    /// <summary>
    /// Adds a highlight, or removes one unless it is the only one, so this method never empties the
    /// set. The event callback is created with this component as its target, and Blazor re-renders
    /// after the handler, so no StateHasChanged call is needed here.
    /// </summary>
    private void ToggleTimelineHighlight(int playerId)
    {
        if (HighlightedTimelinePlayerIds.Contains(playerId))
        {
            if (HighlightedTimelinePlayerIds.Count > 1)
            {
                HighlightedTimelinePlayerIds.Remove(playerId);
            }

            return;
        }

        HighlightedTimelinePlayerIds.Add(playerId);
    }

    /// <summary>
    /// Clicking the dot whose popover is open closes it; clicking any other dot moves the open
    /// popover to that dot.
    /// </summary>
    private void ToggleDotPopover(string dotPopoverKey)
    {
        openDotPopoverKey = openDotPopoverKey == dotPopoverKey ? null : dotPopoverKey;
    }

    private void CloseDotPopover()
    {
        openDotPopoverKey = null;
    }

    /// <summary>
    /// The section is shown while loading or when the last build produced rounds.
    /// </summary>
    private bool ShouldShowTimelineSection =>
        GamesLoading || IsTimelineLoading || TimelineRounds.Any();

    private bool IsTimelineSkeletonVisible =>
        GamesLoading || IsTimelineLoading;

    /// <summary>
    /// Lowest place that any visible series reaches, at least 1; it sets the Y scale. For example,
    /// visible lines that go down to place 30 give 30.
    /// </summary>
    private int ChartMaxPlace =>
        Math.Max(1, VisibleTimelinePlayers.SelectMany(player => player.Places).DefaultIfEmpty(1).Max());

    /// <summary>
    /// Round columns are 88 apart, plus paddings of 58 and 96, but the width never drops below 760.
    /// For example, 8 rounds give 154 + 7 × 88 = 770, while 7 rounds give 682 and fall back to 760.
    /// </summary>
    private double ChartWidth =>
        Math.Max(
            TimelineChartMinWidth,
            TimelineChartLeftPadding + TimelineChartRightPadding + Math.Max(0, TimelineRounds.Count - 1) * TimelineChartStepWidth);

    /// <summary>
    /// The height uses the same scheme: with ChartMaxPlace 30 it is 46 + 56 + 29 × 9 = 363, and
    /// with 10 it would be 183, so the minimum of 210 applies.
    /// </summary>
    private double ChartHeight =>
        Math.Max(
            TimelineChartMinHeight,
            TimelineChartTopPadding +
            TimelineChartBottomPadding +
            Math.Max(0, ChartMaxPlace - 1) * TimelineChartPlaceStepHeight);

    /// <summary>
    /// Height between the top and bottom padding, for example 363 - 102 = 261.
    /// </summary>
    private double ChartPlotHeight =>
        ChartHeight - TimelineChartTopPadding - TimelineChartBottomPadding;

    private double ChartPlotWidth =>
        ChartWidth - TimelineChartLeftPadding - TimelineChartRightPadding;

    /// <summary>
    /// Both numbers come from the same properties as the viewBox, so the dot layer's percentage
    /// offsets line up with SVG coordinates while the surface keeps this ratio.
    /// </summary>
    private string ChartSurfaceStyle =>
        $"width:max(100%, {FormatChartNumber(ChartWidth)}px);aspect-ratio:{FormatChartNumber(ChartWidth)} / {FormatChartNumber(ChartHeight)};";

    private string ChartViewBox =>
        $"0 0 {FormatChartNumber(ChartWidth)} {FormatChartNumber(ChartHeight)}";

    /// <summary>
    /// True when any round is a final round.
    /// </summary>
    private bool HasFinalRounds =>
        GetFirstFinalRoundIndex() >= 0;

    /// <summary>
    /// Left edge of the final band: half a column left of the first final round, clamped to the
    /// left padding. With 8 rounds at width 770 and finals starting at index 6, that column sits at
    /// 58 + 6 × 88 = 586, so the band starts at 542.
    /// </summary>
    private double FinalBandStartX
    {
        get
        {
            var firstFinalRoundIndex = GetFirstFinalRoundIndex();
            if (firstFinalRoundIndex < 0)
            {
                return TimelineChartLeftPadding;
            }

            // Uses the same spacing formula as GetChartX; with a single round it uses the nominal
            // step instead.
            var roundSpacing = (TimelineRounds.Count <= 1)
                ? TimelineChartStepWidth
                : ChartPlotWidth / (TimelineRounds.Count - 1);

            return Math.Max(
                TimelineChartLeftPadding,
                GetChartX(firstFinalRoundIndex) - roundSpacing / 2);
        }
    }

    /// <summary>
    /// The band extends 44 units past the last column: 770 - 96 - 542 + 44 = 176, ending at 718,
    /// half a column to the right of the last round at 674. The width is zero when there are no
    /// final rounds.
    /// </summary>
    private double FinalBandWidth =>
        HasFinalRounds
            ? ChartWidth - TimelineChartRightPadding - FinalBandStartX + FinalBandWidthOffset
            : 0;

    /// <summary>
    /// Recomputed on every read; the render loop reads it once.
    /// </summary>
    private List<int> YAxisPlaces =>
        GetYAxisPlaces();

    /// <summary>
    /// Manual players known to the current build, ordered by final place, for the chip list.
    /// </summary>
    private List<TimelinePlayerSeriesModel> CustomTimelinePlayers =>
        AllTimelinePlayers
            .Where(player => CustomTimelinePlayerIds.Contains(player.PlayerId))
            .OrderBy(player => player.FinalPlace)
            .ToList();

    /// <summary>
    /// Builds an SVG text element as raw markup and returns it as a MarkupString, which Blazor
    /// inserts without escaping. Only the content is HTML-encoded; class, anchor and fill are
    /// written as given, and the callers here pass fixed class names, the anchors end or middle,
    /// and palette colors.
    /// </summary>
    private MarkupString RenderSvgText(
        string cssClass,
        double x,
        double y,
        string content,
        string? textAnchor = null,
        string? fill = null)
    {
        var builder = new StringBuilder();
        builder
            .Append("<text class=\"")
            .Append(cssClass)
            .Append("\" x=\"")
            .Append(FormatChartNumber(x))
            .Append("\" y=\"")
            .Append(FormatChartNumber(y))
            .Append("\"");

        // Attributes are left out when null or whitespace, so the SVG defaults apply.
        if (!string.IsNullOrWhiteSpace(textAnchor))
        {
            builder.Append(" text-anchor=\"").Append(textAnchor).Append("\"");
        }

        if (!string.IsNullOrWhiteSpace(fill))
        {
            builder.Append(" fill=\"").Append(fill).Append("\"");
        }

        builder.Append(">").Append(WebUtility.HtmlEncode(content)).Append("</text>");

        return (MarkupString)builder.ToString();
    }

    /// <summary>
    /// Points for one game record: the nullable parts count as 0 when missing, plus LxPoints. For
    /// example, base 1, add 0.4, negative -0.5, Lx 0 and Ci null give 0.9.
    /// </summary>
    private static double GetTimelineGamePoints(MafiaPlayerInGameDto participant) =>
        participant.BasePoints.GetValueOrDefault() +
        participant.AddPoints.GetValueOrDefault() +
        participant.NegativePoints.GetValueOrDefault() +
        participant.LxPoints +
        participant.Ci.GetValueOrDefault();

    /// <summary>
    /// Returns one upper-cased letter for each of the first two words, or a single letter for a
    /// one-word name, and a question mark for empty or whitespace names. For example, alpha beta
    /// gamma gives AB.
    /// </summary>
    private string GetPlayerInitials(string playerName)
    {
        if (string.IsNullOrWhiteSpace(playerName))
        {
            return "?";
        }

        // Splits on spaces only, dropping empty pieces and trimming each piece, so repeated spaces
        // do not produce empty words.
        var parts = playerName.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (parts.Length == 1)
        {
            return parts[0][0].ToString().ToUpperInvariant();
        }

        return string.Concat(parts.Take(2).Select(word => char.ToUpperInvariant(word[0])));
    }

    /// <summary>
    /// Builds an SVG points list of x,y pairs separated by spaces, one pair per entry of Places,
    /// with the entry's index used as the round. For example, places 1 and 4 with 88-unit columns
    /// and ChartMaxPlace 30 give 58,46 146,73.
    /// </summary>
    private string GetSeriesPoints(TimelinePlayerSeriesModel playerSeries)
    {
        var builder = new StringBuilder();

        for (var index = 0; index < playerSeries.Places.Count; index++)
        {
            if (builder.Length > 0)
            {
                builder.Append(' ');
            }

            builder.Append(FormatChartNumber(GetChartX(index)));
            builder.Append(',');
            builder.Append(FormatChartNumber(GetChartY(playerSeries.Places[index])));
        }

        return builder.ToString();
    }

    /// <summary>
    /// Player and round together identify one dot; the colon keeps keys such as 1:12 and 11:2
    /// apart.
    /// </summary>
    private string GetDotPopoverKey(int playerId, int roundIndex) =>
        $"{playerId}:{roundIndex}";

    /// <summary>
    /// Converts a data point to percent of the chart size. Round 3 with 88-unit columns at width
    /// 770 sits at x 322, which gives 41.818%; place 10 with ChartMaxPlace 30 and height 363 sits
    /// at y 127, which gives 34.986%.
    /// </summary>
    private string GetDotAnchorStyle(int roundIndex, int place)
    {
        var left = GetChartX(roundIndex) / ChartWidth * 100;
        var top = GetChartY(place) / ChartHeight * 100;

        return $"left:{FormatChartNumber(left)}%;top:{FormatChartNumber(top)}%;";
    }

    private string GetDotAriaLabel(TimelinePlayerSeriesModel playerSeries, TimelineRoundSnapshotModel snapshot) =>
        $"{playerSeries.PlayerName}, {snapshot.RoundLabel}, место {snapshot.Place}, сумма очков {snapshot.TotalPoints.ToString("F3", CultureInfo.InvariantCulture)}";

    /// <summary>
    /// Spreads the rounds evenly across the plot width, and a single round sits on the left
    /// padding. With 8 rounds at width 770 the spacing is 616 / 7 = 88.
    /// </summary>
    private double GetChartX(int roundIndex)
    {
        if (TimelineRounds.Count <= 1)
        {
            return TimelineChartLeftPadding;
        }

        var roundSpacing = ChartPlotWidth / (TimelineRounds.Count - 1);
        return TimelineChartLeftPadding + roundIndex * roundSpacing;
    }

    /// <summary>
    /// Maps place 1 to the top padding and ChartMaxPlace to the bottom of the plot, linearly in
    /// between. With ChartMaxPlace 30 and plot height 261, place 10 gives 46 + 9/29 × 261 = 127.
    /// When the lowest place is 1, every point sits on the top line.
    /// </summary>
    private double GetChartY(int place)
    {
        if (ChartMaxPlace <= 1)
        {
            return TimelineChartTopPadding;
        }

        return TimelineChartTopPadding + ((place - 1d) / (ChartMaxPlace - 1d)) * ChartPlotHeight;
    }

    /// <summary>
    /// Formats with up to three decimals, drops trailing zeros and uses a dot as the separator
    /// whatever the current culture, as SVG and CSS number syntax needs. For example, 41.81818
    /// gives 41.818 and 770 gives 770.
    /// </summary>
    private string FormatChartNumber(double value) =>
        value.ToString("0.###", CultureInfo.InvariantCulture);

    /// <summary>
    /// Labels place 1, ChartMaxPlace, and whichever of 3, 5, 10, 20, 30 and 40 fit. ChartMaxPlace
    /// 12 gives 1, 3, 5, 10, 12, and ChartMaxPlace 1 gives only 1 because the set drops the
    /// duplicate.
    /// </summary>
    private List<int> GetYAxisPlaces()
    {
        var places = new HashSet<int> { 1, ChartMaxPlace };

        if (ChartMaxPlace >= 3)
        {
            places.Add(3);
        }

        if (ChartMaxPlace >= 5)
        {
            places.Add(5);
        }

        if (ChartMaxPlace >= 10)
        {
            places.Add(10);
        }

        if (ChartMaxPlace >= 20)
        {
            places.Add(20);
        }

        if (ChartMaxPlace >= 30)
        {
            places.Add(30);
        }

        if (ChartMaxPlace >= 40)
        {
            places.Add(40);
        }

        return places.OrderBy(place => place).ToList();
    }

    /// <summary>
    /// Returns the index of the first final round, or -1 if there is none. BuildTimelineData puts
    /// all regular rounds first, so every round from this index on is a final round.
    /// </summary>
    private int GetFirstFinalRoundIndex()
    {
        for (var index = 0; index < TimelineRounds.Count; index++)
        {
            if (TimelineRounds[index].IsFinal)
            {
                return index;
            }
        }

        return -1;
    }
}
