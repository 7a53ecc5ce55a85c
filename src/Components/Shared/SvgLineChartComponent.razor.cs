/*
 * Draws a date-ordered series of values as an SVG line chart in a fixed 1000×304 viewBox, with
 * optional rank bands taken from a threshold dictionary, HTML overlays for y-labels, rank letters
 * and a tooltip, and an x-axis row. Each time parameters are set, the derived lists (points, grid
 * lines, ticks, labels, zones) and the two path strings are rebuilt, and the render method only
 * reads them. Pointer handlers change the hover, selection and drag fields and request re-renders.
 * When a drag ends by release or by leaving the SVG, the selected month window is reported through
 * WindowSelectionChanged. Pointer positions are turned into viewBox x units by a JavaScript
 * function that is loaded once through the client script loader.
 */
using System.Globalization;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Utils;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Shared;

/// <summary>
/// Derived geometry is thrown away and rebuilt on every parameter set, and hover is cleared with
/// it. The internal selection survives a rebuild and is then re-clamped to the new point count, so
/// a maintainer adding state should decide which of these two lifetimes it belongs to.
/// </summary>
public class SvgLineChartComponent : ComponentBase
{
    [Inject]
    private IJSRuntime? JSRuntime { get; set; }

    [Inject]
    private IClientScriptLoader? ClientScriptLoader { get; set; }

    [Parameter]
    public IReadOnlyList<SvgLineChartPoint> Points { get; set; } = null!;

    [Parameter]
    public string SeriesColor { get; set; } = null!;

    [Parameter]
    public int Decimals { get; set; } = 2;

    [Parameter]
    public string? Suffix { get; set; }

    [Parameter]
    public string? AriaLabel { get; set; }

    [Parameter]
    public int SvgHeightPx { get; set; } = 300;

    /// <summary>
    /// Rank thresholds keyed by rank. When non-null and non-empty, they widen the value axis to the
    /// nearest thresholds around the data and produce the coloured rank bands, the y-axis labels,
    /// and the tooltip rank text and colour. Null or empty turns all of that off.
    /// </summary>
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? GlobalStats { get; set; }

    /// <summary>
    /// A value above 1 turns on the window overlay, the tooltip's window line and the
    /// MinWindowStartDate limit. Null, 0 or 1 behaves as a single-month view.
    /// </summary>
    [Parameter]
    public int? WindowMonths { get; set; }

    [Parameter]
    public bool ShowWindowOverlay { get; set; } = true;

    [Parameter]
    public bool ShowTooltip { get; set; } = true;

    /// <summary>
    /// Raised when a drag ends by pointer release or by the pointer leaving the SVG, not on each
    /// move, and not on pointer cancel.
    /// </summary>
    [Parameter]
    public EventCallback<SvgLineChartWindowSelection> WindowSelectionChanged { get; set; }

    /// <summary>
    /// When non-null, this overrides the internal selection on every parameter set, after clamping
    /// into the selectable range.
    /// </summary>
    [Parameter]
    public int? SelectedIndex { get; set; }

    /// <summary>
    /// With WindowMonths above 1, points whose window would start before this date's month cannot
    /// be selected, so selection is pushed forward to the first point whose window fits.
    /// </summary>
    [Parameter]
    public DateTime? MinWindowStartDate { get; set; }

    /// <summary>
    /// Culture used only for the x-axis month abbreviation and the two-digit year.
    /// </summary>
    private static readonly CultureInfo RuCulture = CultureInfo.GetCultureInfo("ru-RU");

    /// <summary>
    /// Falls back to a fixed colour when the parameter is null or whitespace. The result feeds the
    /// CSS variable, the area gradient, the glow filters and the fallback for rank colours.
    /// </summary>
    private string ResolvedSeriesColor
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(SeriesColor))
                return SeriesColor;

            return "#00E5FF";
        }
    }

    private string ResolvedAriaLabel
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(AriaLabel))
                return AriaLabel;

            return "Линейный график";
        }
    }

    /// <summary>
    /// The plot spans the whole viewBox width, so with PlotLeft at 0 the first point sits on the
    /// left edge and the last on the right edge.
    /// </summary>
    private double PlotWidth => ViewBoxWidth;

    /// <summary>
    /// Holds the highlighted window's horizontal span in viewBox units together with the calendar
    /// months it covers.
    /// </summary>
    private record WindowOverlay(double XLeft, double XRight, DateTime StartDate, DateTime EndDate);

    /// <summary>
    /// Later SVG children paint over earlier ones, so the order matters. The rank background comes
    /// first, then the window overlay, grid, area and line. The per-point hit rectangles and hit
    /// circles come after the line so that they receive pointer events, and the hover marker is
    /// drawn last. The HTML label layers, tooltip and x-axis sit outside the SVG.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "svg-line-chart-root");
        // Leaving the whole component clears the hover. ClearHover ignores this while a drag is in
        // progress, so the tooltip keeps following the drag.
        __builder.AddAttribute(2, "onmouseleave", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClearHover));
        __builder.AddAttribute(3, "b-orhozo0qs0");
        // The null or empty case has to be checked here because RebuildGeometry leaves every
        // derived list empty and the chart markup would have nothing to draw.
        if (Points is null || Points.Count == 0)
        {
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "svg-line-chart-empty");
            __builder.AddAttribute(6, "b-orhozo0qs0");
            __builder.OpenComponent<MudIcon>(7);
            __builder.AddComponentParameter(8, "Icon", RuntimeHelpers.TypeCheck<string>(Icons.Material.Outlined.ShowChart));
            __builder.AddComponentParameter(9, "Size", RuntimeHelpers.TypeCheck<Size>(Size.Large));
            __builder.AddComponentParameter(10, "Class", "empty-icon");
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\n            ");
            __builder.OpenComponent<MudText>(12);
            __builder.AddComponentParameter(13, "Typo", RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
            __builder.AddComponentParameter(14, "Class", "mafia-text-secondary");
            __builder.AddAttribute(15, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(16, "Нет данных для графика");
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "svg-line-chart-surface");
            // RankLetterSizePx was computed during RebuildGeometry from the smallest rank zone
            // height, and ToCssNumber keeps the number in CSS decimal form.
            __builder.AddAttribute(19, "style", "--series-color: " + ResolvedSeriesColor + "; --rank-letter-size: " + ToCssNumber(RankLetterSizePx) + "px;");
            __builder.AddAttribute(20, "b-orhozo0qs0");
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "svg-line-chart-plot");
            __builder.AddAttribute(23, "b-orhozo0qs0");
            __builder.OpenElement(24, "svg");
            __builder.AddAttribute(25, "class", "svg-line-chart " + (isDragging
                                  ? "is-dragging"
                                  : string.Empty));
            // With preserveAspectRatio none, the 1000×304 box is stretched independently on each
            // axis to the container width and SvgHeightPx. For this reason, pixel sizes elsewhere,
            // such as zone HeightPx and label spacing, are derived from SvgHeightPx rather than
            // from viewBox units.
            __builder.AddAttribute(26, "viewBox", "0 0 " + ViewBoxWidth.ToString() + " " + ViewBoxHeight.ToString());
            __builder.AddAttribute(27, "height", SvgHeightPx);
            __builder.AddAttribute(28, "preserveAspectRatio", "none");
            __builder.AddAttribute(29, "role", "img");
            __builder.AddAttribute(30, "aria-label", ResolvedAriaLabel);
            __builder.AddAttribute(31, "onmouseleave", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClearHover));
            // Move updates the selection only while dragging. Release and leave both end the drag
            // and notify the owner, while cancel ends it silently.
            __builder.AddAttribute(32, "onpointermove", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.PointerEventArgs>(this, OnPointerMove));
            __builder.AddAttribute(33, "onpointerup", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.PointerEventArgs>(this, OnPointerUp));
            __builder.AddAttribute(34, "onpointercancel", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.PointerEventArgs>(this, OnPointerCancel));
            __builder.AddAttribute(35, "onpointerleave", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.PointerEventArgs>(this, OnPointerLeave));
            __builder.AddAttribute(36, "b-orhozo0qs0");
            // The captured reference is what TryGetPointerXAsync passes to JavaScript. Until the
            // first render completes it is null and pointer x lookups return null.
            __builder.AddElementReferenceCapture(37, (__value) => {
                svgElement = __value;
            }
            );
            __builder.OpenElement(38, "defs");
            __builder.AddAttribute(39, "b-orhozo0qs0");
            __builder.OpenElement(40, "clipPath");
            // Every defs id carries InstanceId because SVG ids share the page-wide id namespace.
            // Without the suffix, two charts on one page would reference each other's clips,
            // gradients and filters.
            __builder.AddAttribute(41, "id", BackgroundClipPathId);
            __builder.AddAttribute(42, "b-orhozo0qs0");
            __builder.OpenElement(43, "rect");
            __builder.AddAttribute(44, "x", "0");
            __builder.AddAttribute(45, "y", "0");
            __builder.AddAttribute(46, "width", ViewBoxWidth);
            __builder.AddAttribute(47, "height", ViewBoxHeight);
            __builder.AddAttribute(48, "rx", "8");
            __builder.AddAttribute(49, "ry", "8");
            __builder.AddAttribute(50, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(51, "\n\n                        ");
            __builder.OpenElement(52, "clipPath");
            __builder.AddAttribute(53, "id", PlotClipPathId);
            __builder.AddAttribute(54, "b-orhozo0qs0");
            __builder.OpenElement(55, "rect");
            __builder.AddAttribute(56, "x", 0);
            __builder.AddAttribute(57, "y", 0);
            __builder.AddAttribute(58, "width", PlotWidth);
            __builder.AddAttribute(59, "height", ViewBoxHeight);
            __builder.AddAttribute(60, "rx", "8");
            __builder.AddAttribute(61, "ry", "8");
            __builder.AddAttribute(62, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.CloseElement();
            // One vertical gradient per rank zone, addressed by the zone's GradientId and fading
            // from 0.25 to 0.08 opacity from top to bottom of the band.
            foreach (var z in RankZones)
            {
                __builder.OpenElement(63, "linearGradient");
                __builder.AddAttribute(64, "id", z.GradientId);
                __builder.AddAttribute(65, "x1", "0");
                __builder.AddAttribute(66, "y1", "0");
                __builder.AddAttribute(67, "x2", "0");
                __builder.AddAttribute(68, "y2", "1");
                __builder.AddAttribute(69, "b-orhozo0qs0");
                __builder.OpenElement(70, "stop");
                __builder.AddAttribute(71, "offset", "0%");
                __builder.AddAttribute(72, "style", "stop-color: " + z.Color + ";");
                __builder.AddAttribute(73, "stop-opacity", "0.25");
                __builder.AddAttribute(74, "b-orhozo0qs0");
                __builder.CloseElement();
                __builder.AddMarkupContent(75, "\n                                ");
                __builder.OpenElement(76, "stop");
                __builder.AddAttribute(77, "offset", "100%");
                __builder.AddAttribute(78, "style", "stop-color: " + z.Color + ";");
                __builder.AddAttribute(79, "stop-opacity", "0.08");
                __builder.AddAttribute(80, "b-orhozo0qs0");
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The area fill fades from 0.50 at the top through 0.20 at mid-height to 0.02 at the
            // bottom of the viewBox, not of the data range.
            __builder.OpenElement(81, "linearGradient");
            __builder.AddAttribute(82, "id", AreaGradientId);
            __builder.AddAttribute(83, "x1", "0");
            __builder.AddAttribute(84, "y1", "0");
            __builder.AddAttribute(85, "x2", "0");
            __builder.AddAttribute(86, "y2", "1");
            __builder.AddAttribute(87, "b-orhozo0qs0");
            __builder.OpenElement(88, "stop");
            __builder.AddAttribute(89, "offset", "0%");
            __builder.AddAttribute(90, "stop-color", ResolvedSeriesColor);
            __builder.AddAttribute(91, "stop-opacity", "0.50");
            __builder.AddAttribute(92, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.AddMarkupContent(93, "\n                            ");
            __builder.OpenElement(94, "stop");
            __builder.AddAttribute(95, "offset", "50%");
            __builder.AddAttribute(96, "stop-color", ResolvedSeriesColor);
            __builder.AddAttribute(97, "stop-opacity", "0.20");
            __builder.AddAttribute(98, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.AddMarkupContent(99, "\n                            ");
            __builder.OpenElement(100, "stop");
            __builder.AddAttribute(101, "offset", "100%");
            __builder.AddAttribute(102, "stop-color", ResolvedSeriesColor);
            __builder.AddAttribute(103, "stop-opacity", "0.02");
            __builder.AddAttribute(104, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(105, "\n\n                        ");
            // Two stacked drop shadows with zero offset give a glow around the line. The filter
            // region is enlarged to 160% so the blur is not cropped at the path's bounding box.
            __builder.OpenElement(106, "filter");
            __builder.AddAttribute(107, "id", LineGlowFilterId);
            __builder.AddAttribute(108, "x", "-30%");
            __builder.AddAttribute(109, "y", "-30%");
            __builder.AddAttribute(110, "width", "160%");
            __builder.AddAttribute(111, "height", "160%");
            __builder.AddAttribute(112, "b-orhozo0qs0");
            __builder.OpenElement(113, "feDropShadow");
            __builder.AddAttribute(114, "dx", "0");
            __builder.AddAttribute(115, "dy", "0");
            __builder.AddAttribute(116, "stdDeviation", "3");
            __builder.AddAttribute(117, "flood-color", ResolvedSeriesColor);
            __builder.AddAttribute(118, "flood-opacity", "0.6");
            __builder.AddAttribute(119, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.AddMarkupContent(120, "\n                            ");
            __builder.OpenElement(121, "feDropShadow");
            __builder.AddAttribute(122, "dx", "0");
            __builder.AddAttribute(123, "dy", "0");
            __builder.AddAttribute(124, "stdDeviation", "6");
            __builder.AddAttribute(125, "flood-color", ResolvedSeriesColor);
            __builder.AddAttribute(126, "flood-opacity", "0.3");
            __builder.AddAttribute(127, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(128, "\n\n                        ");
            // The dot filter region is 300% wide because the blur radius is large compared with
            // the 10-unit hover circle it decorates.
            __builder.OpenElement(129, "filter");
            __builder.AddAttribute(130, "id", DotGlowFilterId);
            __builder.AddAttribute(131, "x", "-100%");
            __builder.AddAttribute(132, "y", "-100%");
            __builder.AddAttribute(133, "width", "300%");
            __builder.AddAttribute(134, "height", "300%");
            __builder.AddAttribute(135, "b-orhozo0qs0");
            __builder.OpenElement(136, "feDropShadow");
            __builder.AddAttribute(137, "dx", "0");
            __builder.AddAttribute(138, "dy", "0");
            __builder.AddAttribute(139, "stdDeviation", "4");
            __builder.AddAttribute(140, "flood-color", ResolvedSeriesColor);
            __builder.AddAttribute(141, "flood-opacity", "0.8");
            __builder.AddAttribute(142, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(143, "\n\n                        ");
            __builder.OpenElement(144, "filter");
            __builder.AddAttribute(145, "id", RankLabelGlowId);
            __builder.AddAttribute(146, "x", "-50%");
            __builder.AddAttribute(147, "y", "-50%");
            __builder.AddAttribute(148, "width", "200%");
            __builder.AddAttribute(149, "height", "200%");
            __builder.AddAttribute(150, "b-orhozo0qs0");
            __builder.AddMarkupContent(151, "<feDropShadow dx=\"0\" dy=\"0\" stdDeviation=\"2\" flood-color=\"currentColor\" flood-opacity=\"0.5\" b-orhozo0qs0></feDropShadow>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(152, "\n\n                    ");
            __builder.OpenElement(153, "g");
            // The background group is clipped to the rounded rectangle so that zone bands and
            // boundary lines do not show past the rounded corners.
            __builder.AddAttribute(154, "clip-path", "url(#" + BackgroundClipPathId + ")");
            __builder.AddAttribute(155, "b-orhozo0qs0");
            __builder.OpenElement(156, "rect");
            __builder.AddAttribute(157, "x", "0");
            __builder.AddAttribute(158, "y", "0");
            __builder.AddAttribute(159, "width", ViewBoxWidth);
            __builder.AddAttribute(160, "height", ViewBoxHeight);
            __builder.AddAttribute(161, "rx", "8");
            __builder.AddAttribute(162, "ry", "8");
            __builder.AddAttribute(163, "class", "svg-line-chart-plot-bg");
            __builder.AddAttribute(164, "b-orhozo0qs0");
            __builder.CloseElement();
            foreach (var z in RankZones)
            {
                __builder.OpenElement(165, "rect");
                __builder.AddAttribute(166, "x", "0");
                __builder.AddAttribute(167, "y", z.Y);
                __builder.AddAttribute(168, "width", ViewBoxWidth);
                __builder.AddAttribute(169, "height", z.Height);
                __builder.AddAttribute(170, "fill", "url(#" + z.GradientId + ")");
                __builder.AddAttribute(171, "class", "svg-line-chart-rank-zone");
                __builder.AddAttribute(172, "b-orhozo0qs0");
                __builder.CloseElement();
                // BoundaryY is null only for the bottom fallback zone built in BuildRankZones.
                // That zone reaches the bottom of the axis, so it has no dashed line at its lower
                // edge.
                if (z.BoundaryY.HasValue)
                {
                    __builder.OpenElement(173, "line");
                    __builder.AddAttribute(174, "x1", "0");
                    __builder.AddAttribute(175, "y1", z.BoundaryY.Value);
                    __builder.AddAttribute(176, "x2", ViewBoxWidth);
                    __builder.AddAttribute(177, "y2", z.BoundaryY.Value);
                    __builder.AddAttribute(178, "style", "stroke: " + z.Color + ";");
                    __builder.AddAttribute(179, "stroke-opacity", "0.35");
                    __builder.AddAttribute(180, "stroke-width", "1");
                    __builder.AddAttribute(181, "stroke-dasharray", "6 4");
                    __builder.AddAttribute(182, "b-orhozo0qs0");
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(183, "\n\n                    ");
            __builder.OpenElement(184, "g");
            __builder.AddAttribute(185, "clip-path", "url(#" + PlotClipPathId + ")");
            __builder.AddAttribute(186, "b-orhozo0qs0");
            // The overlay is computed from selectedIndex at render time rather than stored in
            // geometry, so it follows a drag without a rebuild.
            var window = GetWindowOverlay();
            if (window is not null)
            {
                // The width is kept non-negative so that a degenerate span never produces an
                // invalid negative rect width.
                var windowW = Math.Max(0, window.XRight - window.XLeft);
                __builder.OpenElement(187, "rect");
                __builder.AddAttribute(188, "x", window.XLeft);
                __builder.AddAttribute(189, "y", 0);
                __builder.AddAttribute(190, "width", windowW);
                __builder.AddAttribute(191, "height", ViewBoxHeight);
                __builder.AddAttribute(192, "class", "svg-line-chart-window-zone");
                __builder.AddAttribute(193, "b-orhozo0qs0");
                __builder.CloseElement();
                __builder.AddMarkupContent(194, "\n                            ");
                __builder.OpenElement(195, "rect");
                __builder.AddAttribute(196, "x", window.XLeft);
                // The band occupies the bottom strip from 282 to 296 viewBox units, which ends at
                // the same height as YAxisMaxY.
                __builder.AddAttribute(197, "y", 282);
                __builder.AddAttribute(198, "width", windowW);
                __builder.AddAttribute(199, "height", "14");
                __builder.AddAttribute(200, "class", "svg-line-chart-window-band");
                __builder.AddAttribute(201, "b-orhozo0qs0");
                __builder.CloseElement();
                __builder.AddMarkupContent(202, "\n                            ");
                __builder.OpenElement(203, "line");
                __builder.AddAttribute(204, "x1", window.XLeft);
                __builder.AddAttribute(205, "y1", 0);
                __builder.AddAttribute(206, "x2", window.XLeft);
                __builder.AddAttribute(207, "y2", ViewBoxHeight);
                __builder.AddAttribute(208, "class", "svg-line-chart-window-boundary");
                __builder.AddAttribute(209, "b-orhozo0qs0");
                __builder.CloseElement();
                __builder.AddMarkupContent(210, "\n                            ");
                __builder.OpenElement(211, "line");
                __builder.AddAttribute(212, "x1", window.XRight);
                __builder.AddAttribute(213, "y1", 0);
                __builder.AddAttribute(214, "x2", window.XRight);
                __builder.AddAttribute(215, "y2", ViewBoxHeight);
                __builder.AddAttribute(216, "class", "svg-line-chart-window-boundary");
                __builder.AddAttribute(217, "b-orhozo0qs0");
                __builder.CloseElement();
            }
            // The grid lines sit inside the plot clip group, so the window overlay drawn just
            // before them stays underneath.
            foreach (var gridLine in GridLines)
            {
                __builder.OpenElement(218, "line");
                __builder.AddAttribute(219, "x1", gridLine.X1);
                __builder.AddAttribute(220, "y1", gridLine.Y1);
                __builder.AddAttribute(221, "x2", gridLine.X2);
                __builder.AddAttribute(222, "y2", gridLine.Y2);
                __builder.AddAttribute(223, "class", "svg-line-chart-grid");
                __builder.AddAttribute(224, "b-orhozo0qs0");
                __builder.CloseElement();
            }
            // The area is emitted before the line so that the stroke is painted on top of its own
            // fill.
            __builder.OpenElement(225, "path");
            __builder.AddAttribute(226, "d", AreaPath);
            __builder.AddAttribute(227, "class", "svg-line-chart-area");
            __builder.AddAttribute(228, "fill", "url(#" + AreaGradientId + ")");
            __builder.AddAttribute(229, "b-orhozo0qs0");
            __builder.CloseElement();
            __builder.AddMarkupContent(230, "\n                        ");
            __builder.OpenElement(231, "path");
            __builder.AddAttribute(232, "d", LinePath);
            __builder.AddAttribute(233, "class", "svg-line-chart-line");
            __builder.AddAttribute(234, "filter", "url(#" + LineGlowFilterId + ")");
            __builder.AddAttribute(235, "b-orhozo0qs0");
            __builder.CloseElement();
            // Each point owns a full-height column running from the midpoint with its left
            // neighbour to the midpoint with its right neighbour, with the first column starting
            // at 0 and the last ending at 1000. For example, three points at 0, 500 and 1000 get
            // columns [0,250], [250,750] and [750,1000]. The index is copied because a for loop
            // has one shared variable, and without the copy every handler would see the final
            // count.
            for (var i = 0; i < ChartPoints.Count; i++)
            {
                var capturedIndex = i;
                var chartPoint = ChartPoints[capturedIndex];
                var xLeft = capturedIndex == 0
                    ? 0
                    : (ChartPoints[capturedIndex - 1].X + chartPoint.X) / 2;
                var xRight = capturedIndex == ChartPoints.Count - 1
                    ? ViewBoxWidth
                    : (chartPoint.X + ChartPoints[capturedIndex + 1].X) / 2;
                var xW = Math.Max(0, xRight - xLeft);
                // A column counts as a window hit when it overlaps the overlay span. Passing this
                // flag into OnPointerDown makes a press inside the window start a window drag
                // instead of jumping the selection.
                var isWindowHit = window is not null && xRight >= window.XLeft && xLeft <= window.XRight;
                __builder.OpenElement(236, "rect");
                __builder.AddAttribute(237, "x", xLeft);
                __builder.AddAttribute(238, "y", 0);
                __builder.AddAttribute(239, "width", xW);
                __builder.AddAttribute(240, "height", ViewBoxHeight);
                __builder.AddAttribute(241, "class", "svg-line-chart-x-hit " + (isWindowHit
                                  ? "is-window-hit"
                                  : string.Empty));
                __builder.AddAttribute(242, "onmouseover", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { SetHover(capturedIndex); }));
                __builder.AddAttribute(243, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { SetHover(capturedIndex); }));
                __builder.AddAttribute(244, "onpointerdown", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.PointerEventArgs>(this, args => OnPointerDown(capturedIndex, isWindowHit, args)));
                __builder.AddAttribute(245, "b-orhozo0qs0");
                __builder.CloseElement();
            }
            // The visible dots are paired with larger invisible-radius circles (18 units) emitted
            // after the columns, so a press near a dot is caught by the circle on top.
            for (var i = 0; i < ChartPoints.Count; i++)
            {
                var capturedIndex = i;
                var chartPoint = ChartPoints[capturedIndex];
                var isHovered = HoveredIndex == capturedIndex;
                __builder.OpenElement(246, "circle");
                __builder.AddAttribute(247, "cx", chartPoint.X);
                __builder.AddAttribute(248, "cy", chartPoint.Y);
                __builder.AddAttribute(249, "r", isHovered
                                  ? 4
                                  : 3);
                __builder.AddAttribute(250, "class", "svg-line-chart-point " + (isHovered
                                  ? "is-hovered"
                                  : string.Empty));
                __builder.AddAttribute(251, "b-orhozo0qs0");
                __builder.CloseElement();
                // Unlike the columns, a circle counts as a window hit only when the point's centre
                // lies inside the overlay span.
                var isWindowHit = window is not null && chartPoint.X >= window.XLeft && chartPoint.X <= window.XRight;
                __builder.OpenElement(252, "circle");
                __builder.AddAttribute(253, "cx", chartPoint.X);
                __builder.AddAttribute(254, "cy", chartPoint.Y);
                __builder.AddAttribute(255, "r", "18");
                __builder.AddAttribute(256, "class", "svg-line-chart-hit " + (isWindowHit
                                  ? "is-window-hit"
                                  : string.Empty));
                __builder.AddAttribute(257, "onmouseover", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { SetHover(capturedIndex); }));
                __builder.AddAttribute(258, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { SetHover(capturedIndex); }));
                __builder.AddAttribute(259, "onpointerdown", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.PointerEventArgs>(this, args => OnPointerDown(capturedIndex, isWindowHit, args)));
                __builder.AddAttribute(260, "b-orhozo0qs0");
                __builder.CloseElement();
            }
            // The range check guards against a HoveredIndex set by an event that arrived after the
            // point list changed size.
            if (HoveredIndex.HasValue && HoveredIndex.Value >= 0 && HoveredIndex.Value < ChartPoints.Count)
            {
                var hovered = ChartPoints[HoveredIndex.Value];
                if (ShowTooltip)
                {
                    __builder.OpenElement(261, "line");
                    __builder.AddAttribute(262, "x1", hovered.X);
                    __builder.AddAttribute(263, "y1", 0);
                    __builder.AddAttribute(264, "x2", hovered.X);
                    __builder.AddAttribute(265, "y2", ViewBoxHeight);
                    __builder.AddAttribute(266, "class", "svg-line-chart-crosshair");
                    __builder.AddAttribute(267, "b-orhozo0qs0");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(268, "\n                                ");
                    __builder.OpenElement(269, "circle");
                    __builder.AddAttribute(270, "cx", hovered.X);
                    __builder.AddAttribute(271, "cy", hovered.Y);
                    __builder.AddAttribute(272, "r", "10");
                    __builder.AddAttribute(273, "class", "svg-line-chart-dot-outer");
                    __builder.AddAttribute(274, "filter", "url(#" + DotGlowFilterId + ")");
                    __builder.AddAttribute(275, "b-orhozo0qs0");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(276, "\n                                ");
                    __builder.OpenElement(277, "circle");
                    __builder.AddAttribute(278, "cx", hovered.X);
                    __builder.AddAttribute(279, "cy", hovered.Y);
                    __builder.AddAttribute(280, "r", "5");
                    __builder.AddAttribute(281, "class", "svg-line-chart-dot");
                    __builder.AddAttribute(282, "b-orhozo0qs0");
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(283, "\n\n                ");
            __builder.OpenElement(284, "div");
            __builder.AddAttribute(285, "class", "svg-line-chart-labels");
            __builder.AddAttribute(286, "aria-hidden", "true");
            __builder.AddAttribute(287, "b-orhozo0qs0");
            // These labels are HTML positioned by percentage outside the SVG, so their text is not
            // stretched by the non-uniform viewBox scaling.
            foreach (var label in YAxisLabels)
            {
                __builder.OpenElement(288, "div");
                __builder.AddAttribute(289, "class", "svg-line-chart-y-label-html");
                __builder.AddAttribute(290, "style", "--y: " + ToCssNumber(label.YPercent) + ";");
                __builder.AddAttribute(291, "b-orhozo0qs0");
                __builder.AddContent(292, label.Text);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            if (RankZones.Count > 0)
            {
                __builder.OpenElement(293, "div");
                __builder.AddAttribute(294, "class", "svg-line-chart-rank-letter-layer");
                __builder.AddAttribute(295, "aria-hidden", "true");
                __builder.AddAttribute(296, "b-orhozo0qs0");
                foreach (var zone in RankZones)
                {
                    __builder.OpenElement(297, "div");
                    __builder.AddAttribute(298, "class", "svg-line-chart-rank-letter-html");
                    // The letter's vertical position is the zone centre as a percentage of the
                    // viewBox height. For example, a CenterY of 76 becomes 25. The zone's pixel
                    // height is passed along as well.
                    __builder.AddAttribute(299, "style", "--zone-y: " + ToCssNumber(zone.CenterY / ViewBoxHeight * 100.0) + "; --zone-color: " + zone.Color + "; --zone-h: " + ToCssNumber(zone.HeightPx) + "px;");
                    __builder.AddAttribute(300, "b-orhozo0qs0");
                    __builder.AddContent(301, zone.Label);
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            if (ShowTooltip)
            {
                if (HoveredIndex.HasValue && HoveredIndex.Value >= 0 && HoveredIndex.Value < ChartPoints.Count)
                {
                    var hovered = ChartPoints[HoveredIndex.Value];
                    // The rank text comes from RankingHelper, while the colour is chosen locally
                    // by walking the thresholds. Both return neutral results when GlobalStats is
                    // null or empty.
                    var rankText = GetRankTextForValue(hovered.Point.Value);
                    var rankColor = GetRankColorForValue(hovered.Point.Value);
                    // The tooltip flips below the point when the point lies in the top 42% of the
                    // plot, which keeps it from leaving the top edge.
                    var isTooltipBelow = IsTooltipBelow(hovered.YPercent);
                    var gamesCaption = WindowMonths is > 1
                                           ? "Игры (окно)"
                                           : "Игры";
                    __builder.OpenElement(302, "div");
                    __builder.AddAttribute(303, "class", "svg-line-chart-tooltip " + (isTooltipBelow
                                      ? "is-below"
                                      : string.Empty));
                    __builder.AddAttribute(304, "style", "--tip-x: " + ToCssNumber(hovered.XPercent) + "; --tip-y: " + ToCssNumber(hovered.YPercent) + "; --rank-color: " + rankColor + ";");
                    __builder.AddAttribute(305, "b-orhozo0qs0");
                    __builder.OpenElement(306, "div");
                    __builder.AddAttribute(307, "class", "svg-line-chart-tooltip-header");
                    __builder.AddAttribute(308, "b-orhozo0qs0");
                    __builder.OpenElement(309, "div");
                    __builder.AddAttribute(310, "class", "svg-line-chart-tooltip-date");
                    __builder.AddAttribute(311, "b-orhozo0qs0");
                    __builder.AddContent(312, FormatMonthYear(hovered.Point.Date));
                    __builder.CloseElement();
                    if (!string.IsNullOrEmpty(rankText))
                    {
                        __builder.OpenElement(313, "div");
                        __builder.AddAttribute(314, "class", "svg-line-chart-tooltip-rank");
                        __builder.AddAttribute(315, "b-orhozo0qs0");
                        __builder.AddContent(316, rankText);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    if (WindowMonths is > 1)
                    {
                        // The window is inclusive of the hovered month. For example, with
                        // WindowMonths 3 and a point in month m, the line shows month m−2 through
                        // month m.
                        var windowStart = hovered.Point.Date.AddMonths(-(WindowMonths.Value - 1));
                        __builder.OpenElement(317, "div");
                        __builder.AddAttribute(318, "class", "svg-line-chart-tooltip-window");
                        __builder.AddAttribute(319, "b-orhozo0qs0");
                        __builder.AddMarkupContent(320, "Окно: ");
                        __builder.AddContent(321, FormatMonthYear(windowStart));
                        __builder.AddMarkupContent(322, " — ");
                        __builder.AddContent(323, FormatMonthYear(hovered.Point.Date));
                        __builder.CloseElement();
                    }
                    __builder.OpenComponent<MudStack>(324);
                    __builder.AddComponentParameter(325, "Row", true);
                    __builder.AddComponentParameter(326, "Justify", RuntimeHelpers.TypeCheck<Justify?>(Justify.SpaceBetween));
                    __builder.AddComponentParameter(327, "AlignItems", RuntimeHelpers.TypeCheck<AlignItems?>(AlignItems.Center));
                    __builder.AddAttribute(328, "ChildContent", (RenderFragment)((__builder2) => {
                        __builder2.OpenElement(329, "div");
                        __builder2.AddAttribute(330, "class", "svg-line-chart-tooltip-value");
                        __builder2.AddAttribute(331, "b-orhozo0qs0");
                        __builder2.AddContent(332, FormatValue(hovered.Point.Value));
                        __builder2.CloseElement();
                        // The games line is omitted for zero or negative counts.
                        if (hovered.Point.GamesCount > 0)
                        {
                            __builder2.OpenElement(333, "div");
                            __builder2.AddAttribute(334, "class", "svg-line-chart-tooltip-games");
                            __builder2.AddAttribute(335, "b-orhozo0qs0");
                            __builder2.AddContent(336, gamesCaption);
                            __builder2.AddContent(337, ": ");
                            __builder2.AddContent(338, hovered.Point.GamesCount);
                            __builder2.CloseElement();
                        }
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(339, "\n\n            ");
            __builder.OpenElement(340, "div");
            __builder.AddAttribute(341, "class", "svg-line-chart-x-axis");
            // The column count equals the point count, so each tick div lines up with one point
            // column.
            __builder.AddAttribute(342, "style", "--x-cols: " + ChartPoints.Count + ";");
            __builder.AddAttribute(343, "aria-hidden", "true");
            __builder.AddAttribute(344, "b-orhozo0qs0");
            // One tick is emitted per point, and only the indices chosen in BuildXAxisTicks carry
            // month and year text.
            for (var i = 0; i < XAxisTicks.Count; i++)
            {
                var tick = XAxisTicks[i];
                __builder.OpenElement(345, "div");
                __builder.AddAttribute(346, "class", "svg-line-chart-x-axis-item " + (tick.IsLabeled
                                  ? "is-labeled"
                                  : string.Empty));
                __builder.AddAttribute(347, "b-orhozo0qs0");
                __builder.AddMarkupContent(348, "<div class=\"svg-line-chart-x-axis-tick\" b-orhozo0qs0></div>");
                if (tick.IsLabeled)
                {
                    __builder.OpenElement(349, "div");
                    __builder.AddAttribute(350, "class", "svg-line-chart-x-axis-label");
                    __builder.AddAttribute(351, "b-orhozo0qs0");
                    __builder.OpenElement(352, "div");
                    __builder.AddAttribute(353, "class", "svg-line-chart-x-axis-month");
                    __builder.AddAttribute(354, "b-orhozo0qs0");
                    __builder.AddContent(355, tick.Month);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(356, "\n                                ");
                    __builder.OpenElement(357, "div");
                    __builder.AddAttribute(358, "class", "svg-line-chart-x-axis-year");
                    __builder.AddAttribute(359, "b-orhozo0qs0");
                    __builder.AddContent(360, tick.Year);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }

    private string PlotClipPathId => $"svg-line-chart-clip-{InstanceId}";
    private string BackgroundClipPathId => $"svg-line-chart-bg-clip-{InstanceId}";
    private string AreaGradientId => $"svg-line-chart-area-{InstanceId}";
    private string LineGlowFilterId => $"svg-line-chart-glow-{InstanceId}";
    private string DotGlowFilterId => $"svg-line-chart-dot-glow-{InstanceId}";
    private string RankLabelGlowId => $"svg-line-chart-rank-glow-{InstanceId}";

    /// <summary>
    /// These lists and the two path strings form the derived geometry. RebuildGeometry clears and
    /// refills them, and the render method only reads them.
    /// </summary>
    private List<ChartPoint> ChartPoints { get; } = [];
    private List<GridLine> GridLines { get; } = [];
    private List<AxisTick> XAxisTicks { get; } = [];
    private List<AxisLabelY> YAxisLabels { get; } = [];
    private List<RankZone> RankZones { get; } = [];
    private List<double> SeriesValues { get; } = [];
    private string LinePath { get; set; } = string.Empty;
    private string AreaPath { get; set; } = string.Empty;
    /// <summary>
    /// HoveredIndex drives the dot, crosshair and tooltip. It is cleared on each rebuild and on
    /// mouse leave when not dragging.
    /// </summary>
    private int? HoveredIndex { get; set; }
    /// <summary>
    /// This is the internal window end index, distinct from the SelectedIndex parameter.
    /// ApplyExternalSelection and SetSelectedIndex keep it within [GetMinSelectableIndex, count−1].
    /// </summary>
    private int? selectedIndex;
    private double PaddedMin { get; set; }
    private double PaddedMax { get; set; }
    private double? UpperCapValue { get; set; }
    private double? LowerCapValue { get; set; }
    private double RankLetterSizePx { get; set; } = 16;
    /// <summary>
    /// Set on pointer down and cleared on up, cancel or leave. While it is true, pointer moves
    /// change the selection and ClearHover does nothing.
    /// </summary>
    private bool isDragging;
    /// <summary>
    /// Becomes true only after EnsureSvgLineChartAsync completes, so a load that throws is
    /// attempted again on the next pointer event.
    /// </summary>
    private bool isSvgLineChartScriptLoaded;
    /// <summary>
    /// The distance from the pointer to the window's right edge at grab time. Adding it to later
    /// pointer positions keeps the window from jumping so that its edge sits under the cursor.
    /// </summary>
    private double? dragOffsetX;
    private ElementReference? svgElement;
    /// <summary>
    /// A "N"-format GUID, which is 32 hex digits without hyphens, so it can be used inside SVG id
    /// values.
    /// </summary>
    private string InstanceId { get; } = Guid.NewGuid().ToString("N");

    /// <summary>
    /// The plot fills the entire viewBox. PlotBottom equals the viewBox height, so values map over
    /// the full 0–304 range.
    /// </summary>
    private const double ViewBoxWidth = 1000;
    private const double ViewBoxHeight = 304;
    private const double PlotLeft = 0;
    private const double PlotRight = 0;
    private const double PlotTop = 0;
    private const double PlotBottom = 304;
    /// <summary>
    /// A percentage of the plot height, compared against a point's YPercent in IsTooltipBelow.
    /// </summary>
    private const double TooltipFlipThreshold = 42;

    /// <summary>
    /// The entries are ordered from highest to lowest rank. BuildRankZones stacks zones from the
    /// top in this order, and GetRankColorForValue uses the last entry as the colour below every
    /// threshold, so reordering changes both.
    /// </summary>
    private static readonly IReadOnlyList<RankZoneDefinition> RankDefinitions =
    [
        new("L", GlobalStatisticsTopEnum.Legendary, "var(--rank-l)", "Legendary"),
        new("S", GlobalStatisticsTopEnum.Superior, "var(--rank-s)", "Superior"),
        new("A", GlobalStatisticsTopEnum.ARank, "var(--rank-a)", "A Rank"),
        new("B", GlobalStatisticsTopEnum.BRank, "var(--rank-b)", "B Rank"),
        new("C", GlobalStatisticsTopEnum.CRank, "var(--rank-c)", "C Rank"),
        new("D", GlobalStatisticsTopEnum.DRank, "var(--rank-d)", "D Rank"),
        new("E", GlobalStatisticsTopEnum.ERank, "var(--rank-e)", "E Rank"),
        new("F", GlobalStatisticsTopEnum.FRank, "var(--rank-f)", "F Rank")
    ];

    /// <summary>
    /// The rebuild must come first, because ApplyExternalSelection clamps against the freshly
    /// rebuilt ChartPoints count.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        RebuildGeometry();
        ApplyExternalSelection();
    }

    /// <summary>
    /// The steps are: reset, sort, find the value range, widen it to neighbouring thresholds, guard
    /// against a flat range, place points, then build zones, letter size, grid, labels, ticks and
    /// paths in that order.
    /// </summary>
    private void RebuildGeometry()
    {
        ChartPoints.Clear();
        GridLines.Clear();
        XAxisTicks.Clear();
        YAxisLabels.Clear();
        RankZones.Clear();
        SeriesValues.Clear();
        LinePath = string.Empty;
        AreaPath = string.Empty;
        HoveredIndex = null;

        if (Points is null || Points.Count == 0)
            return;

        // Sorting a copy leaves the caller's list untouched and gives every later step ascending
        // dates.
        List<SvgLineChartPoint> pts = [.. Points.OrderBy(static p => p.Date)];

        SeriesValues.AddRange(pts.Select(static p => p.Value));

        double rawMin = pts.Min(static p => p.Value);
        double rawMax = pts.Max(static p => p.Value);

        UpperCapValue = null;
        LowerCapValue = null;

        // The axis is widened to the nearest threshold above the data maximum and below the data
        // minimum, so the adjoining rank bands are visible. For example, values 40–60 with
        // thresholds 80, 55, 30 and 10 give an axis of 30–80. Thresholds already inside the data
        // range do not change it.
        if (GlobalStats is not null && GlobalStats.Count > 0)
        {
            var allThresholds = GlobalStats.Values.Distinct().OrderByDescending(static v => v).ToList();

            if (allThresholds.Count > 0)
            {
                var thresholdsAbove = allThresholds.Where(v => v > rawMax).ToList();
                if (thresholdsAbove.Count > 0)
                {
                    var cap = thresholdsAbove.Min();
                    rawMax = cap;
                    UpperCapValue = cap;
                }

                var thresholdsBelow = allThresholds.Where(v => v < rawMin).ToList();
                if (thresholdsBelow.Count > 0)
                {
                    var cap = thresholdsBelow.Max();
                    rawMin = cap;
                    LowerCapValue = cap;
                }
            }
        }

        // A flat series would make MapValueToY divide by zero, so the range is opened by 1 on each
        // side. For example, all values of 5 give 4–6, and every point lands at mid-height, y 152.
        if (Math.Abs(rawMax - rawMin) < 0.0000001)
        {
            rawMax += 1;
            rawMin -= 1;
        }

        var yMin = rawMin;
        var yMax = rawMax;

        PaddedMin = yMin - 0;
        PaddedMax = yMax + 0;

        // When a cap was applied, the padded bound is set exactly to the cap value, so the
        // threshold sits on the plot edge.
        if (UpperCapValue.HasValue)
            PaddedMax = rawMax;
        if (LowerCapValue.HasValue)
            PaddedMin = rawMin;

        var pointCount = pts.Count;

        // Points are spaced evenly by index, not by date, so gaps between months are not drawn to
        // scale. Five points land at x 0, 250, 500, 750 and 1000, and a single point is centred at
        // 500.
        for (var i = 0; i < pointCount; i++)
        {
            var x = pointCount == 1
                ? PlotLeft + PlotWidth / 2
                : PlotLeft + PlotWidth * i / (pointCount - 1);

            var y = MapValueToY(pts[i].Value, PaddedMin, PaddedMax);
            // The percentage coordinates are kept alongside the viewBox ones for placing the HTML
            // tooltip.
            ChartPoints.Add(new ChartPoint(pts[i], x, y, (x / ViewBoxWidth) * 100.0, (y / ViewBoxHeight) * 100.0));
        }

        // Rank zones and boundaries
        BuildRankZones(PaddedMin, PaddedMax);
        // The letter size reads RankZones and BuildThresholdLabels returns early when RankZones is
        // empty, so both calls must stay after BuildRankZones.
        RankLetterSizePx = CalculateRankLetterSizePx();
        BuildGrid(PaddedMin, PaddedMax);
        BuildThresholdLabels(PaddedMin, PaddedMax);
        BuildXAxisTicks();
        BuildPaths();
    }

    /// <summary>
    /// The window ends at the right edge of the selected point's column, which defaults to the last
    /// point. Its width is WindowMonths times the average x step, clamped at 0 on the left. For
    /// example, 13 points give a step of about 83.33, so WindowMonths 3 at index 6 spans x
    /// 291.67–541.67, which covers the columns of indices 4 to 6.
    /// </summary>
    private WindowOverlay? GetWindowOverlay()
    {
        if (!ShowWindowOverlay || WindowMonths is null or <= 1 || ChartPoints.Count == 0)
            return null;

        var idx = selectedIndex ?? ChartPoints.Count - 1;
        if (idx < 0 || idx >= ChartPoints.Count)
            return null;

        var endDate = ChartPoints[idx].Point.Date;
        var startDate = endDate.AddMonths(-(WindowMonths.Value - 1));

        var endCenterX = GetXRightBoundary(idx);
        var xStep = ChartPoints.Count > 1
            ? (ChartPoints[^1].X - ChartPoints[0].X) / (ChartPoints.Count - 1)
            : PlotWidth;
        var windowWidth = WindowMonths.Value * xStep;
        var xLeft = Math.Max(0, endCenterX - windowWidth);

        return new WindowOverlay(xLeft, endCenterX, startDate, endDate);
    }

    private double GetXLeftBoundary(int index)
    {
        if (index <= 0)
            return 0;

        return (ChartPoints[index - 1].X + ChartPoints[index].X) / 2;
    }

    /// <summary>
    /// Returns the midpoint between this point and the next one. The last point returns the full
    /// width, so the final column reaches the right edge of the chart.
    /// </summary>
    private double GetXRightBoundary(int index)
    {
        if (index >= ChartPoints.Count - 1)
            return ViewBoxWidth;

        return (ChartPoints[index].X + ChartPoints[index + 1].X) / 2;
    }

    /// <summary>
    /// The letter size is 82% of the smallest zone's pixel height, clamped to 16–46. For example, a
    /// smallest zone of 30px gives 24.6px letters, and 10px is raised to the 16 floor.
    /// </summary>
    private double CalculateRankLetterSizePx()
    {
        if (RankZones.Count == 0)
            return 16;

        // Keep letters inside the smallest zone height.
        var minZoneHeightPx = RankZones.Min(z => z.HeightPx);
        if (minZoneHeightPx <= 0)
            return 16;

        return Math.Clamp(minZoneHeightPx * 0.82, 16, 46);
    }

    /// <summary>
    /// This is a linear map with the y axis inverted. Values outside min–max are clamped to the
    /// plot edges, which is what pins capped outliers. For example, min 30, max 80 and value 55
    /// normalise to 0.5 and map to y 152.
    /// </summary>
    private double MapValueToY(double value, double min, double max)
    {
        var normalized = (value - min) / (max - min);
        normalized = Math.Clamp(normalized, 0, 1);
        return PlotBottom - normalized * PlotHeight;
    }

    /// <summary>
    /// Invariant culture keeps the year and month digits and the dot separator the same whatever
    /// the thread culture is.
    /// </summary>
    private static string FormatMonthYear(DateTime date)
    {
        // Требование UI: 2026.01.01 -> 2026.01
        return date.ToString("yyyy.MM", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The abbreviated month name comes from the Russian culture, with any period in it removed.
    /// </summary>
    private static string FormatMonthShort(DateTime date)
    {
        // 2026.01.01 -> Янв
        return date.ToString("MMM", RuCulture).Replace(".", string.Empty);
    }

    /// <summary>
    /// Produces the two-digit year shown under the month on labelled ticks.
    /// </summary>
    private static string FormatYearShort(DateTime date)
    {
        return date.ToString("yy", RuCulture);
    }

    /// <summary>
    /// Invariant culture gives a dot decimal separator, and a null or whitespace Suffix adds
    /// nothing.
    /// </summary>
    private string FormatValue(double value)
    {
        var suffixText = string.IsNullOrWhiteSpace(Suffix)
            ? string.Empty
            : Suffix;
        return value.ToString($"F{Decimals}", CultureInfo.InvariantCulture) + suffixText;
    }

    /// <summary>
    /// Formats with at most four decimals and no trailing zeros in invariant culture, so CSS gets a
    /// dot separator. For example, 25.123456 becomes "25.1235" and 16 becomes "16".
    /// </summary>
    private static string ToCssNumber(double value)
    {
        return value.ToString("0.####", CultureInfo.InvariantCulture);
    }

    private string GetRankTextForValue(double value)
    {
        if (GlobalStats is null || GlobalStats.Count == 0)
            return string.Empty;

        return RankingHelper.GetInterpolatedRankingText(value, GlobalStats);
    }

    /// <summary>
    /// The first threshold, taken from highest to lowest value, that the value reaches decides the
    /// colour, looked up by rank key in RankDefinitions. A key with no definition falls back to the
    /// series colour. For example, with thresholds of 90, 70 and 10, a value of 75 takes the colour
    /// of the 70 rank, while 5 takes the last definition's colour.
    /// </summary>
    private string GetRankColorForValue(double value)
    {
        if (GlobalStats is null || GlobalStats.Count == 0)
            return ResolvedSeriesColor;

        foreach (var threshold in GlobalStats.OrderByDescending(x => x.Value).ToList())
        {
            if (value >= threshold.Value)
                return RankDefinitions.FirstOrDefault(r => r.TopEnum == threshold.Key)?.Color ?? ResolvedSeriesColor;
        }

        return RankDefinitions.LastOrDefault()?.Color ?? ResolvedSeriesColor;
    }

    private bool IsTooltipBelow(double yPercent)
    {
        return yPercent <= TooltipFlipThreshold;
    }
    
    /// <summary>
    /// Sets only the hover, not the selection, so mouseover and click move the tooltip without
    /// moving the window.
    /// </summary>
    private void SetHover(int index)
    {
        HoveredIndex = index;
        StateHasChanged();
    }

    /// <summary>
    /// Clamping here applies the MinWindowStartDate limit during drags too. Moving the hover along
    /// with the selection lets the tooltip follow the dragged window end.
    /// </summary>
    private void SetSelectedIndex(int index)
    {
        if (ChartPoints.Count == 0)
            return;

        var normalizedIndex = ClampSelectedIndex(index);
        selectedIndex = normalizedIndex;
        HoveredIndex = normalizedIndex;
        StateHasChanged();
    }

    /// <summary>
    /// During a drag the hover is kept, so leaving a hit element mid-drag does not blank the
    /// tooltip. An already cleared hover skips the re-render.
    /// </summary>
    private void ClearHover()
    {
        if (isDragging || HoveredIndex is null)
            return;

        HoveredIndex = null;
        StateHasChanged();
    }

    /// <summary>
    /// The precedence is: the external SelectedIndex if given, then the current internal selection
    /// if still in range, otherwise the last point. Every assignment is clamped to the selectable
    /// range.
    /// </summary>
    private void ApplyExternalSelection()
    {
        if (ChartPoints.Count == 0)
        {
            selectedIndex = null;
            return;
        }

        if (SelectedIndex is not null)
        {
            selectedIndex = ClampSelectedIndex(SelectedIndex.Value);
            return;
        }

        if (selectedIndex is null)
        {
            selectedIndex = ClampSelectedIndex(ChartPoints.Count - 1);
            return;
        }

        if (selectedIndex < 0 || selectedIndex >= ChartPoints.Count)
            selectedIndex = ClampSelectedIndex(ChartPoints.Count - 1);
    }

    private int ClampSelectedIndex(int index)
    {
        if (ChartPoints.Count == 0)
            return 0;

        var minIndex = GetMinSelectableIndex();
        return Math.Clamp(index, minIndex, ChartPoints.Count - 1);
    }

    /// <summary>
    /// Returns the first index whose window start month is at or after MinWindowStartDate's month.
    /// The points are in date order, so this is the earliest valid end. For example, with
    /// WindowMonths 3, the first point two months after that month qualifies. If none qualify, the
    /// last index is returned.
    /// </summary>
    private int GetMinSelectableIndex()
    {
        if (ChartPoints.Count == 0)
            return 0;

        if (WindowMonths is null or <= 1)
            return 0;

        if (MinWindowStartDate is null)
            return 0;

        var minStart = MinWindowStartDate.Value.StartOfMonth();
        for (var i = 0; i < ChartPoints.Count; i++)
        {
            var pointDate = ChartPoints[i].Point.Date;
            var windowStart = pointDate.AddMonths(-(WindowMonths.Value - 1)).StartOfMonth();
            if (windowStart >= minStart)
                return i;
        }

        return ChartPoints.Count - 1;
    }
    
    /// <summary>
    /// The drag flag is set before awaiting JavaScript so that moves arriving meanwhile are already
    /// treated as dragging. A press inside the window with a known pointer x stores the grab offset
    /// and leaves the selection where it is. Any other press, including one where x could not be
    /// read, selects the pressed point directly.
    /// </summary>
    private async Task OnPointerDown(int index, bool isWindowHit, PointerEventArgs args)
    {
        isDragging = true;
        var pointerX = await TryGetPointerXAsync(args);

        // Dragging window is allowed when grabbing the window area.
        if (isWindowHit && selectedIndex.HasValue && pointerX.HasValue)
        {
            var window = GetWindowOverlay();
            dragOffsetX = window is null ? null : window.XRight - pointerX.Value;
            return;
        }

        dragOffsetX = null;
        SetSelectedIndex(index);
    }

    /// <summary>
    /// The pointer x plus the grab offset, clamped to 0–1000, is matched to the nearest column
    /// right edge. For example, with 13 points, grabbing at 450 with the window edge at 541.67
    /// stores an offset of 91.67, and moving to 600 gives 691.67, which is closest to index 8's
    /// edge at 708.33.
    /// </summary>
    private async Task OnPointerMove(PointerEventArgs args)
    {
        if (!isDragging || ChartPoints.Count == 0)
            return;

        var pointerX = await TryGetPointerXAsync(args);
        if (!pointerX.HasValue)
            return;

        var adjustedPointerX = Math.Clamp(pointerX.Value + (dragOffsetX ?? 0), 0, ViewBoxWidth);
        var idx = GetIndexByRightBoundary(adjustedPointerX);
        SetSelectedIndex(idx);
    }

    /// <summary>
    /// Ends the drag and reports the final window before re-rendering. A release without a prior
    /// press here is ignored.
    /// </summary>
    private async Task OnPointerUp()
    {
        if (!isDragging)
            return;

        isDragging = false;
        dragOffsetX = null;
        await NotifyWindowSelection();
        StateHasChanged();
    }

    /// <summary>
    /// Unlike release and leave, a cancel ends the drag without notifying the owner of the window.
    /// </summary>
    private Task OnPointerCancel()
    {
        if (!isDragging)
            return Task.CompletedTask;

        isDragging = false;
        dragOffsetX = null;
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Leaving the SVG mid-drag is treated as a release, so the window the user reached is still
    /// reported.
    /// </summary>
    private async Task OnPointerLeave()
    {
        if (!isDragging)
            return;

        isDragging = false;
        dragOffsetX = null;
        await NotifyWindowSelection();
        StateHasChanged();
    }

    /// <summary>
    /// Returns null when the injected services or the element reference are unavailable, and
    /// callers then fall back to index-based selection or skip the move. The script is ensured once
    /// per component before the first call.
    /// </summary>
    private async Task<double?> TryGetPointerXAsync(PointerEventArgs args)
    {
        if (JSRuntime is null || svgElement is null || ClientScriptLoader is null)
            return null;

        if (!isSvgLineChartScriptLoaded)
        {
            await ClientScriptLoader.EnsureSvgLineChartAsync();
            isSvgLineChartScriptLoaded = true;
        }

        return await JSRuntime.InvokeAsync<double?>(
            "svgLineChart.getViewBoxX",
            svgElement.Value,
            args.ClientX,
            ViewBoxWidth);
    }

    /// <summary>
    /// A linear scan over the columns' right edges. The strict comparison means that on an exact
    /// tie between two edges, the lower index wins.
    /// </summary>
    private int GetIndexByRightBoundary(double xRight)
    {
        if (ChartPoints.Count == 0)
            return 0;

        var nearestIndex = 0;
        var smallestDistance = double.MaxValue;

        for (var i = 0; i < ChartPoints.Count; i++)
        {
            var right = GetXRightBoundary(i);
            var distance = Math.Abs(right - xRight);
            if (distance < smallestDistance)
            {
                smallestDistance = distance;
                nearestIndex = i;
            }
        }

        return nearestIndex;
    }

    /// <summary>
    /// Nothing is raised without a subscriber or before any hover exists. The internal selection is
    /// preferred, and the hovered index is used only when no selection is set.
    /// </summary>
    private async Task NotifyWindowSelection()
    {
        if (!WindowSelectionChanged.HasDelegate || HoveredIndex is null || ChartPoints.Count == 0)
            return;

        var index = selectedIndex ?? HoveredIndex.Value;
        if (index < 0 || index >= ChartPoints.Count)
            return;

        var selection = BuildWindowSelection(index);
        await WindowSelectionChanged.InvokeAsync(selection);
    }

    /// <summary>
    /// The start is moved back WindowMonths−1 months and normalised to the first of the month,
    /// while the end keeps the point's own date. With no window, or a window of 1, the range is the
    /// end point's month alone.
    /// </summary>
    private SvgLineChartWindowSelection BuildWindowSelection(int index)
    {
        var endDate = ChartPoints[index].Point.Date;
        DateTime startDate = WindowMonths is null or <= 1
            ? endDate
            : endDate.AddMonths(-(WindowMonths.Value - 1));

        return new SvgLineChartWindowSelection(startDate.StartOfMonth(), endDate, index);
    }
    
    /// <summary>
    /// Zones are stacked from the axis top downward in RankDefinitions order, each running from the
    /// previous boundary to this rank's threshold. A zone 2 viewBox units tall or less, including
    /// one with a threshold above the previous boundary (clamped to zero height), is skipped, but
    /// the next zone still starts at its threshold.
    /// </summary>
    private void BuildRankZones(double min, double max)
    {
        if (GlobalStats is null || GlobalStats.Count == 0)
            return;

        var activeDefinitions = RankDefinitions.Where(d => GlobalStats.ContainsKey(d.TopEnum)).ToList();

        if (activeDefinitions.Count == 0)
            return;

        var tempZones = new List<(RankZone zone, bool hasDataPoints, double topBound, double botBound)>();

        var topValue = max;

        for (var i = 0; i < activeDefinitions.Count; i++)
        {
            var def = activeDefinitions[i];
            var boundaryValue = GlobalStats[def.TopEnum];

            var topY = MapValueToY(topValue, min, max);
            var bottomY = MapValueToY(boundaryValue, min, max);

            var height = Math.Max(0, bottomY - topY);
            if (height <= 2)
            {
                topValue = boundaryValue;
                continue;
            }

            var centerY = topY + height / 2;
            var gradId = $"svg-zone-grad-{InstanceId}-{def.Label}";
            // Converts the zone's viewBox height to rendered pixels. For example, 76 units in a
            // 300px-tall chart is 75px, which is what the rank letter sizing compares.
            var heightPx = (height / ViewBoxHeight) * SvgHeightPx;

            // A zone has data if any series value lies between its threshold and its top, both
            // ends inclusive.
            var hasData = SeriesValues.Any(v => v <= topValue && v >= boundaryValue);

            tempZones.Add((new RankZone(
                Label: def.Label,
                Color: def.Color,
                Y: topY,
                Height: height,
                YPercent: (topY / ViewBoxHeight) * 100.0,
                CenterY: centerY,
                HeightPx: heightPx,
                BoundaryY: bottomY,
                BoundaryValue: boundaryValue,
                GradientId: gradId), hasData, topValue, boundaryValue));

            topValue = boundaryValue;
        }

        // Last zone (down to full min, F rank) - only if min value is above bottom threshold
        if (topValue > min)
        {
            // The fallback zone is labelled "F", takes the last definition's colour, and has no
            // boundary value, so it adds no y-axis label.
            var topY = MapValueToY(topValue, min, max);
            var bottomY = MapValueToY(min, min, max);
            var height = Math.Max(0, bottomY - topY);
            if (height > 2)
            {
                var color = RankDefinitions.LastOrDefault()?.Color ?? ResolvedSeriesColor;
                var centerY = topY + height / 2;
                var gradId = $"svg-zone-grad-{InstanceId}-F";
                var heightPx = (height / ViewBoxHeight) * SvgHeightPx;

                var hasData = SeriesValues.Any(v => v <= topValue && v >= min);

                tempZones.Add((new RankZone(
                    Label: "F",
                    Color: color,
                    Y: topY,
                    Height: height,
                    YPercent: (topY / ViewBoxHeight) * 100.0,
                    CenterY: centerY,
                    HeightPx: heightPx,
                    BoundaryY: null,
                    BoundaryValue: null,
                    GradientId: gradId), hasData, topValue, min));
            }
        }

        // Filter out leading/trailing empty zones
        // This ensures that we don't have completely empty rank zones at the top or bottom if no data fits into them.
        var activeIndices = tempZones.Select((z, idx) => new { z.hasDataPoints, Index = idx })
            .Where(x => x.hasDataPoints)
            .Select(x => x.Index)
            .ToList();

        // If no zone contains data, every zone is kept. Otherwise the zones from the first with
        // data to the last with data are kept, and empty zones between them remain so the bands
        // stay contiguous.
        if (activeIndices.Count == 0)
        {
            foreach (var tz in tempZones)
                RankZones.Add(tz.zone);
        }
        else
        {
            var firstActive = activeIndices.Min();
            var lastActive = activeIndices.Max();
            for (int i = firstActive; i <= lastActive; i++)
                RankZones.Add(tempZones[i].zone);
        }
    }

    /// <summary>
    /// The cap values get pinned labels with priority 1000 and the zone boundaries get unpinned
    /// labels with priority 100. The HashSet keeps one label per value, and y is clamped to 8–296
    /// so the text stays inside the plot before overlap filtering.
    /// </summary>
    private void BuildThresholdLabels(double min, double max)
    {
        if (GlobalStats is null || GlobalStats.Count == 0 || RankZones.Count == 0)
            return;

        var addedValues = new HashSet<double>();

        // Cap label at the normal scale position (boundary of outlier)
        if (UpperCapValue.HasValue)
        {
            addedValues.Add(UpperCapValue.Value);
            var y = MapValueToY(UpperCapValue.Value, min, max);
            y = Math.Clamp(y, YAxisMinY, YAxisMaxY);
            YAxisLabels.Add(new AxisLabelY(y, -1.2, (y / ViewBoxHeight) * 100.0, FormatValue(UpperCapValue!.Value), 1000, true));
        }

        // Add labels for each zone boundary (normal scale positions)
        foreach (var zone in RankZones)
        {
            if (zone.BoundaryValue.HasValue)
            {
                var val = zone.BoundaryValue.Value;
                if (addedValues.Add(val))
                {
                    var y = MapValueToY(val, min, max);
                    y = Math.Clamp(y, YAxisMinY, YAxisMaxY);
                    YAxisLabels.Add(new AxisLabelY(y, -1.2, (y / ViewBoxHeight) * 100.0, FormatValue(val), 100, false));
                }
            }
        }

        // Floor label at the normal scale position (boundary of outlier)
        if (LowerCapValue.HasValue)
        {
            if (addedValues.Add(LowerCapValue.Value))
            {
                var y = MapValueToY(LowerCapValue.Value, min, max);
                y = Math.Clamp(y, YAxisMinY, YAxisMaxY);
                YAxisLabels.Add(new AxisLabelY(y, -1.2, (y / ViewBoxHeight) * 100.0, FormatValue(LowerCapValue!.Value), 1000, true));
            }
        }

        YAxisLabels.Sort((a, b) => a.Y.CompareTo(b.Y));
        FilterYAxisLabelsToAvoidOverlap();
    }

    /// <summary>
    /// At most floor(range / spacing) + 1 labels are kept, with spacing meaning 18px converted to
    /// viewBox units. For example, at 300px, 18px is 18.24 units and the 288-unit range allows 16
    /// labels. Pinned labels are placed first, then the remaining ones are chosen greedily.
    /// </summary>
    private void FilterYAxisLabelsToAvoidOverlap()
    {
        if (YAxisLabels.Count <= 1 || SvgHeightPx <= 0)
            return;

        // Keep vertical spacing for numbers stable, even when chart height changes.
        const double minY = YAxisMinY;
        const double maxY = YAxisMaxY;
        var range = Math.Max(0, maxY - minY);

        // ~18px spacing target between neighboring y-axis numbers.
        var minSpacingViewBox = (18.0 / SvgHeightPx) * ViewBoxHeight;
        minSpacingViewBox = Math.Max(0.0001, minSpacingViewBox);

        var maxLabels = (int)Math.Floor(range / minSpacingViewBox) + 1;
        maxLabels = Math.Max(1, maxLabels);

        var allLabels = YAxisLabels
            .Select(label => label with
            {
                Y = Math.Clamp(label.Y, minY, maxY),
                YPercent = Math.Clamp((label.Y / ViewBoxHeight) * 100.0, 0, 100)
            })
            .OrderBy(label => label.Y)
            .ToList();

        var selected = new List<AxisLabelY>(Math.Min(allLabels.Count, maxLabels));
        var remaining = new List<AxisLabelY>(allLabels);

        foreach (var pinned in allLabels.Where(l => l.IsPinned).OrderByDescending(l => l.Priority).ThenBy(l => l.Y))
        {
            if (selected.Count >= maxLabels)
                break;

            var tooClosePinned = selected.Any(existing =>
                Math.Abs(existing.Y - pinned.Y) < minSpacingViewBox);

            if (!tooClosePinned)
            {
                selected.Add(pinned);
                remaining.Remove(pinned);
            }
        }

        while (selected.Count < maxLabels && remaining.Count > 0)
        {
            AxisLabelY? best = null;
            double? bestMinDistance = null;

            foreach (var candidate in remaining)
            {
                // With nothing selected yet, every candidate scores the full range. The strict
                // comparison then picks the first remaining label, which is the topmost.
                var minDistance = selected.Count == 0
                    ? range
                    : selected.Min(existing => Math.Abs(existing.Y - candidate.Y));

                if (!bestMinDistance.HasValue || minDistance > bestMinDistance.Value)
                {
                    best = candidate;
                    bestMinDistance = minDistance;
                }
            }

            if (best is null || !bestMinDistance.HasValue)
                break;

            // The search stops as soon as even the best-spaced remaining label would sit closer
            // than the spacing target to an existing one.
            if (selected.Count > 0 && bestMinDistance.Value < minSpacingViewBox)
                break;

            selected.Add(best);
            remaining.Remove(best);
        }

        if (selected.Count == 0)
        {
            // If every pinned label was skipped and nothing else qualified, the middle label by
            // position is kept so the axis is never blank.
            selected.Add(allLabels[allLabels.Count / 2]);
        }

        YAxisLabels.Clear();
        YAxisLabels.AddRange(selected.OrderBy(l => l.Y));
    }

    /// <summary>
    /// The lines are fixed in viewBox space at y 0, 76, 152, 228 and 304, whatever the data values.
    /// </summary>
    private void BuildGrid(double min, double max)
    {
        const int horizontalLines = 5;
        for (var i = 0; i < horizontalLines; i++)
        {
            var ratio = i / (horizontalLines - 1.0);
            var y = PlotTop + PlotHeight * ratio;
            GridLines.Add(new GridLine(PlotLeft, y, ViewBoxWidth, y));
        }
    }

    /// <summary>
    /// The label count is ceil(1000/70)+1 = 16, clamped to between 2 and min(8, point count). That
    /// many evenly spaced indices are taken, any closer than 55 units to the previous kept one are
    /// dropped, and the first and last are always labelled. For example, 13 points give indices 0,
    /// 2, 3, 5, 7, 9, 10 and 12, all at least 83 units apart.
    /// </summary>
    private void BuildXAxisTicks()
    {
        if (ChartPoints.Count == 0)
            return;

        var pointCount = ChartPoints.Count;
        var labeledIndices = new HashSet<int>();

        if (pointCount == 1)
        {
            labeledIndices.Add(0);
        }
        else
        {
            // One label per ~70px, clamped to [2..min(8, pointCount)].
            var yearCount = (int)Math.Ceiling(PlotWidth / 70) + 1;
            yearCount = Math.Clamp(yearCount, 2, Math.Min(8, pointCount));

            var candidates = new HashSet<int>
            {
                0,
                pointCount - 1
            };

            for (var i = 0; i < yearCount; i++)
            {
                var idx = (int)Math.Round((double)i / (yearCount - 1) * (pointCount - 1));
                candidates.Add(Math.Clamp(idx, 0, pointCount - 1));
            }

            var orderedCandidates = candidates.OrderBy(i => i).ToList();

            var finalSelected = new List<int>(orderedCandidates.Count);
            double? lastSelectedX = null;

            foreach (var idx in orderedCandidates)
            {
                var x = ChartPoints[idx].X;

                // The last index is kept even when it sits within 55 units of the previous label,
                // so the newest month is always named.
                if (!lastSelectedX.HasValue || (x - lastSelectedX.Value >= 55) || idx == pointCount - 1)
                {
                    finalSelected.Add(idx);
                    lastSelectedX = x;
                }
            }

            if (finalSelected.Count == 0)
            {
                finalSelected.Add(0);
                finalSelected.Add(pointCount - 1);
            }
            else
            {
                if (finalSelected[0] != 0)
                    finalSelected.Insert(0, 0);

                if (finalSelected[^1] != pointCount - 1)
                    finalSelected.Add(pointCount - 1);
            }

            foreach (var idx in finalSelected.Distinct())
                labeledIndices.Add(idx);
        }

        // One tick is added per point, so the x-axis columns stay aligned with the point columns.
        // Unlabelled ticks carry empty text.
        for (var i = 0; i < pointCount; i++)
        {
            if (!labeledIndices.Contains(i))
            {
                XAxisTicks.Add(new AxisTick(string.Empty, string.Empty, false));
            }
            else
            {
                var point = ChartPoints[i];
                XAxisTicks.Add(new AxisTick(FormatMonthShort(point.Point.Date), FormatYearShort(point.Point.Date), true));
            }
        }
    }

    private void BuildPaths()
    {
        if (ChartPoints.Count == 0)
            return;

        LinePath = BuildLinePath(ChartPoints);
        AreaPath = BuildAreaPath(ChartPoints);
    }

    /// <summary>
    /// Builds a polyline: a move to the first point, then straight segments to each following
    /// point, with coordinates written to two decimals.
    /// </summary>
    private string BuildLinePath(IReadOnlyList<ChartPoint> points)
    {
        List<string> segments = new(points.Count + 1)
        {
            $"M {points[0].X:F2} {points[0].Y:F2}"
        };

        for (var i = 1; i < points.Count; i++)
            segments.Add($"L {points[i].X:F2} {points[i].Y:F2}");

        return string.Join(" ", segments);
    }

    /// <summary>
    /// Traces the filled shape: it starts on the bottom edge under the first point, rises to it,
    /// follows the line, drops to the bottom under the last point and closes. For a single point it
    /// degenerates to a vertical line with no area.
    /// </summary>
    private string BuildAreaPath(IReadOnlyList<ChartPoint> points)
    {
        List<string> segments = new(points.Count + 4)
        {
            $"M {points[0].X:F2} {ViewBoxHeight:F2}",
            $"L {points[0].X:F2} {points[0].Y:F2}"
        };

        for (var i = 1; i < points.Count; i++)
            segments.Add($"L {points[i].X:F2} {points[i].Y:F2}");

        segments.Add($"L {points[^1].X:F2} {ViewBoxHeight:F2}");
        segments.Add("Z");

        return string.Join(" ", segments);
    }

    /// <summary>
    /// These limits keep y-axis label centres 8 units inside the top and bottom of the 304-unit
    /// box, so the text is not cut off.
    /// </summary>
    private const double YAxisMinY = 8;
    private const double YAxisMaxY = 296;
    private const double PlotHeight = PlotBottom - PlotTop;

    private record GridLine(double X1, double Y1, double X2, double Y2);

    private record AxisTick(string Month, string Year, bool IsLabeled);

    /// <summary>
    /// Priority orders pinned labels when the spacing budget runs out, and IsPinned marks cap
    /// labels that are placed before the greedy pass.
    /// </summary>
    private record AxisLabelY(double Y, double XPercent, double YPercent, string Text, int Priority, bool IsPinned);
    
    /// <summary>
    /// Pairs the source point with its viewBox position and with the same position as percentages
    /// for the HTML overlays.
    /// </summary>
    private record ChartPoint(SvgLineChartPoint Point, double X, double Y, double XPercent, double YPercent);

    /// <summary>
    /// Y and Height give the band's top and extent in viewBox units. CenterY positions the letter,
    /// HeightPx sizes it, and BoundaryY/BoundaryValue are null only for the bottom fallback zone.
    /// </summary>
    private record RankZone(
        string Label,
        string Color,
        double Y,
        double Height,
        double YPercent,
        double CenterY,
        double HeightPx,
        double? BoundaryY,
        double? BoundaryValue,
        string GradientId);

    /// <summary>
    /// Links a rank letter to its threshold key and a CSS colour expression used for bands,
    /// boundary lines and the tooltip.
    /// </summary>
    private record RankZoneDefinition(string Label, GlobalStatisticsTopEnum TopEnum, string Color, string Name);
}
