/*
 * Renders a comparison of two numeric values for one statistic. The first row shows value 1, then
 * the title, then value 2. Below it there is an optional two-segment bar sized by each value's
 * share, and an optional ranking row coloured by where each value falls against the global
 * statistics. BuildRenderTree wraps everything in a div and a MudStack whose child content is
 * RenderContent. RenderContent uses RenderHeader, which calls RenderValue and RenderValueText for
 * each side, and RenderRankingRow. Values become doubles through IConvertible, both for the bar
 * widths and for the default text format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

public class DualHorizontalStatComparisonComponent<TNumber> : ComponentBase where TNumber : struct, IConvertible, IComparable, IComparable<TNumber>, IEquatable<TNumber>
{
    /// <summary>
    /// Added as a valueless attribute to each raw HTML element this class emits, so that stylesheet
    /// selectors keyed on this attribute match them. Mud components passed through OpenComponent do
    /// not receive it here.
    /// </summary>
    private const string CssScope = "b-wfncbg2qj1";

    [Parameter] public bool ShowProgressLine { get; set; } = false;

    [Parameter] public TNumber Value1 { get; set; }
    [Parameter] public TNumber Value2 { get; set; }
    [Parameter] public Func<TNumber, string>? DisplayValueSelector { get; set; }

    [Parameter] public Dictionary<GlobalStatisticsTopEnum, TNumber>? GlobalStats { get; set; }

    /// <summary>
    /// Recomputed on every read rather than cached, so it follows the current Value1, GlobalStats
    /// and colorStops at render time.
    /// </summary>
    private string Ranking1TextStyle => $"color: {RankingHelper.GetInterpolatedColor(Value1, GlobalStats, colorStops)};";
    private string Ranking2TextStyle => $"color: {RankingHelper.GetInterpolatedColor(Value2, GlobalStats, colorStops)};";

    [Parameter] public string Suffix { get; set; } = "";
    [Parameter] public string Title { get; set; } = "";
    [Parameter] public string TitleClass { get; set; } = "";
    [Parameter] public string? Value1Link { get; set; }
    [Parameter] public string? Value2Link { get; set; }
    [Parameter] public string Value1Tooltip { get; set; } = "";
    [Parameter] public string Value2Tooltip { get; set; } = "";
    [Parameter] public string Class { get; set; } = "";

    [Parameter] public string Player1Color { get; set; } = "#3388ff";
    [Parameter] public string Player2Color { get; set; } = "#ef4444";
    [Parameter] public bool InvertColors { get; set; } = false;

    [Inject] private IColorResolver ColorResolver { get; set; } = default!;

    /// <summary>
    /// Each stop pairs a position with a colour string, in ascending order (25, 50, 75). Only
    /// RankingHelper.GetInterpolatedColor reads them.
    /// </summary>
    private readonly List<(double, string)> colorStops = new()
    {
        (25, RankingHelper.ColorRedRankingString),
        (50, RankingHelper.ColorYellowRankingString),
        (75, RankingHelper.ColorGreenRankingString)
    };

    /// <summary>
    /// Sequence numbers are fixed per call site so the diffing can match elements between renders.
    /// They must stay constant and must not be computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dual-horizontal-stat-comparison-root");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<MudStack>(3);
        builder.AddComponentParameter(4, "Spacing", 0);
        builder.AddComponentParameter(5, "Class", "dual-stat-comparison " + Class);
        // Casting the method group to RenderFragment defers RenderContent until MudStack renders
        // its child content.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(4, "Class", "dual-stat-header");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
        builder.CloseComponent();

        // The bar is skipped entirely unless ShowProgressLine is set, and it then uses sequence
        // numbers 6 to 16.
        if (ShowProgressLine)
        {
            // Absolute values keep both widths between 0 and 100 even for negative input. For
            // example, Value1 = 30 and Value2 = -10 give a total of 40, so player 1 gets 75% and
            // player 2 gets 25%. When both are zero the split falls back to 50/50, which avoids
            // dividing by zero.
            double total = Math.Abs(Convert.ToDouble(Value1)) + Math.Abs(Convert.ToDouble(Value2));
            double player1Percent = total > 0 ? Math.Abs(Convert.ToDouble(Value1)) / total * 100 : 50;

            builder.OpenElement(6, "div");
            // InvertColors only adds the "inverted" class here. Player1Color and Player2Color are
            // still applied to their own segments unchanged.
            builder.AddAttribute(7, "class", "dual-progress-bar " + (InvertColors ? "inverted" : ""));
            builder.AddAttribute(8, CssScope);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "progress-p1");
            // The invariant culture keeps a "." decimal point in the CSS width, giving "75.0%"
            // rather than "75,0%" under a comma-decimal culture, which CSS would reject.
            builder.AddAttribute(11, "style", $"width: {player1Percent.ToString("F1", CultureInfo.InvariantCulture)}%; background: {Player1Color};");
            builder.AddAttribute(12, CssScope);
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "progress-p2");
            // The second segment takes the remainder, so the two widths always add up to 100.
            builder.AddAttribute(15, "style", $"width: {(100 - player1Percent).ToString("F1", CultureInfo.InvariantCulture)}%; background: {Player2Color};");
            builder.AddAttribute(16, CssScope);
            builder.CloseElement();

            builder.CloseElement();
        }

        // The ranking row only renders when GlobalStats is set, so RenderRankingRow never passes a
        // null dictionary to RankingHelper.
        if (GlobalStats != null)
        {
            builder.OpenComponent<MudStack>(17);
            builder.AddComponentParameter(18, "Row", true);
            builder.AddComponentParameter(19, "Justify", (Justify?)Justify.SpaceBetween);
            builder.AddComponentParameter(20, "Class", "ranking-row");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)RenderRankingRow);
            builder.CloseComponent();
        }
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        // The region restarts sequence numbering at 0 inside RenderValue, so its numbers cannot
        // clash with this method's numbers 1 to 4.
        builder.OpenRegion(0);
        RenderValue(builder, Value1, Value1Link, Value1Tooltip, "stat-value player1-value");
        builder.CloseRegion();

        builder.OpenComponent<MudText>(1);
        builder.AddComponentParameter(2, "Typo", Typo.body2);
        builder.AddComponentParameter(3, "Class", "stat-title " + TitleClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, Title)));
        builder.CloseComponent();

        builder.OpenRegion(5);
        RenderValue(builder, Value2, Value2Link, Value2Tooltip, "stat-value player2-value");
        builder.CloseRegion();
    }

    /// <summary>
    /// The tooltip wraps one of two things. If a link is given, it wraps a MudLink that opens in a
    /// new tab and holds the value text plus an optional eye icon. Otherwise it wraps the plain
    /// value text.
    /// </summary>
    private void RenderValue(RenderTreeBuilder builder, TNumber value, string? link, string tooltip, string valueClass)
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", tooltip);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltipContent =>
        {
            if (link != null)
            {
                tooltipContent.OpenComponent<MudLink>(0);
                tooltipContent.AddComponentParameter(1, "Href", link);
                tooltipContent.AddComponentParameter(2, "Target", "_blank");
                tooltipContent.AddComponentParameter(3, "Class", "stat-value-link");
                tooltipContent.AddAttribute(4, "ChildContent", (RenderFragment)(linkContent =>
                {
                    linkContent.OpenComponent<MudStack>(0);
                    linkContent.AddComponentParameter(1, "Row", true);
                    linkContent.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
                    linkContent.AddComponentParameter(3, "Spacing", 1);
                    linkContent.AddAttribute(4, "ChildContent", (RenderFragment)(stackContent =>
                    {
                        stackContent.OpenRegion(0);
                        RenderValueText(stackContent, value, valueClass);
                        stackContent.CloseRegion();

                        // Whether the eye icon appears depends only on Title, not on the value or
                        // the link.
                        if (MetricUiHelper.ShouldShowLinkEyeIcon(Title))
                        {
                            stackContent.OpenComponent<MafiaIconComponent>(1);
                            stackContent.AddComponentParameter(2, "Icon", MafiaIcon.Eyes);
                            stackContent.AddComponentParameter(3, "Size", Size.Small);
                            stackContent.CloseComponent();
                        }
                    }));
                    linkContent.CloseComponent();
                }));
                tooltipContent.CloseComponent();
                // Returning here stops the link branch from also rendering the plain text below.
                return;
            }

            // Region 5 is kept distinct from the link branch's sequence numbers 0 to 4 within the
            // same fragment.
            tooltipContent.OpenRegion(5);
            RenderValueText(tooltipContent, value, valueClass);
            tooltipContent.CloseRegion();
        }));
        builder.CloseComponent();
    }

    private void RenderValueText(RenderTreeBuilder builder, TNumber value, string valueClass)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body1);
        builder.AddComponentParameter(2, "Class", valueClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            // The suffix is appended after the formatted value, so 12.5 with Suffix "%" shows as
            // "12.5%".
            content.AddContent(0, FormatValue(value));
            content.AddContent(1, Suffix);
        }));
        builder.CloseComponent();
    }

    private string FormatValue(TNumber value)
    {
        // A DisplayValueSelector takes priority. If it is absent or returns null, the value is
        // shown with "0.##", so 3.14159 becomes "3.14" and 2.0 becomes "2". No culture is passed
        // here, so the current culture decides the decimal separator, unlike the invariant
        // formatting used for the bar widths.
        return DisplayValueSelector?.Invoke(value) ?? Convert.ToDouble(value).ToString("0.##");
    }

    private void RenderRankingRow(RenderTreeBuilder builder)
    {
        // Each side's ranking text is coloured from its own value, so the two captions can differ
        // in colour.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.caption);
        builder.AddComponentParameter(2, "Style", Ranking1TextStyle);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, RankingHelper.GetInterpolatedRankingText(Value1, GlobalStats))));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(4);
        builder.AddComponentParameter(5, "Typo", Typo.caption);
        builder.AddComponentParameter(6, "Style", Ranking2TextStyle);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, RankingHelper.GetInterpolatedRankingText(Value2, GlobalStats))));
        builder.CloseComponent();
    }
}
