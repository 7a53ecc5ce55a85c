/*
 * Blazor code-behind that draws an icon inside one or two circular progress rings. Every dimension
 * comes from the Size parameter, which defaults to 50 px, through fixed factors with pixel
 * minimums. These are then converted to units where the full width is 100, for stroke widths and
 * radii. Progress is drawn as a dash offset along each ring's circumference. With a second value,
 * the larger percentage goes on the outer ring and the smaller one inside, each color moves with
 * its own value, and the central overlay shrinks to fit inside both rings.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Common;

public partial class RoleProgressIcon : ComponentBase
{
    [Parameter]
    public required string Icon { get; set; }

    [Parameter]
    public required string IconColor { get; set; }

    [Parameter]
    public required double ProgressValue { get; set; }

    [Parameter]
    public double? ProgressValue2 { get; set; }

    /// <summary>
    /// OuterProgressColor applies the same default again if this is set to null.
    /// </summary>
    [Parameter]
    public string ProgressColor { get; set; } = "var(--mud-palette-error)";

    [Parameter]
    public string? ProgressColor2 { get; set; }

    [Parameter]
    public int? Size { get; set; }

    /// <summary>
    /// The effective size in pixels, falling back to 50 when Size is not set.
    /// </summary>
    private int size => Size ?? 50;

    private const double outerRingThicknessFactor = 0.08;
    private const double innerRingThicknessFactor = 0.08;
    private const double ringsGapFactor = 0.03;
    private const double overlayGapFactor = 0.02;

    /// <summary>
    /// Example at size 50: the rings are 4 px, the gap is 2 px (1.5 rounds to even) and the overlay
    /// gap is 1 px. At size 30, a ring would be 2 px and is raised to 3.
    /// </summary>
    private int OuterRingThicknessPx => Math.Max(3, (int)Math.Round(size * outerRingThicknessFactor));
    private int InnerRingThicknessPx => Math.Max(3, (int)Math.Round(size * innerRingThicknessFactor));
    private int RingsGapPx => Math.Max(1, (int)Math.Round(size * ringsGapFactor));
    private int OverlayGapPx => Math.Max(1, (int)Math.Round(size * overlayGapFactor));

    private bool HasSecondProgress => ProgressValue2.HasValue;

    /// <summary>
    /// The larger clamped value goes outside. Example: 30 and 70 put 70 on the outer ring and 30 on
    /// the inner one.
    /// </summary>
    private double OrderedOuterProgressPercent
    {
        get
        {
            if (!HasSecondProgress)
            {
                return ClampPercent(ProgressValue);
            }

            double first = ClampPercent(ProgressValue);
            double second = ClampPercent(ProgressValue2!.Value);
            return Math.Max(first, second);
        }
    }

    /// <summary>
    /// With a single value, the inner ring shows 0.
    /// </summary>
    private double OrderedInnerProgressPercent
    {
        get
        {
            if (!HasSecondProgress)
            {
                return 0;
            }

            double first = ClampPercent(ProgressValue);
            double second = ClampPercent(ProgressValue2!.Value);
            return Math.Min(first, second);
        }
    }

    /// <summary>
    /// With one ring, the overlay is 76% of the size (50 gives 38). With two rings, the overlay
    /// fills the radius left inside both rings and gaps, and is never smaller than 42% of the size.
    /// Example at 50: 25 - 4 - 2 - 4 - 1 = 14, so 28 px, which beats the 21 px minimum.
    /// </summary>
    private int OverlaySizePx
    {
        get
        {
            if (!HasSecondProgress)
            {
                return (int)Math.Round(size * 0.76);
            }

            double availableRadiusPx = size / 2.0 - OuterRingThicknessPx - RingsGapPx - InnerRingThicknessPx - OverlayGapPx;
            int expandedSize = (int)Math.Floor(Math.Max(0, availableRadiusPx * 2));

            return Math.Max((int)Math.Round(size * 0.42), expandedSize);
        }
    }

    private string OuterProgressColor => ProgressColor ?? "var(--mud-palette-error)";
    private string InnerProgressColor => ProgressColor2 ?? "var(--mud-palette-info)";
    /// <summary>
    /// On a tie, ProgressColor stays outside. When the second value is larger, ProgressColor2, or
    /// its info default, moves to the outer ring.
    /// </summary>
    private string OrderedOuterProgressColor
    {
        get
        {
            if (!HasSecondProgress)
            {
                return OuterProgressColor;
            }

            double first = ClampPercent(ProgressValue);
            double second = ClampPercent(ProgressValue2!.Value);
            return first >= second ? OuterProgressColor : InnerProgressColor;
        }
    }

    private string OrderedInnerProgressColor
    {
        get
        {
            if (!HasSecondProgress)
            {
                return InnerProgressColor;
            }

            double first = ClampPercent(ProgressValue);
            double second = ClampPercent(ProgressValue2!.Value);
            return first >= second ? InnerProgressColor : OuterProgressColor;
        }
    }

    /// <summary>
    /// Converts pixel thickness into 100-unit space, so 4 px at size 50 becomes 8. The size &gt; 0
    /// guard avoids dividing by zero.
    /// </summary>
    private double OuterStrokeWidthVu => size > 0 ? OuterRingThicknessPx * 100.0 / size : 0;
    private double InnerStrokeWidthVu => size > 0 ? InnerRingThicknessPx * 100.0 / size : 0;
    private double RingsGapVu => size > 0 ? RingsGapPx * 100.0 / size : 0;

    /// <summary>
    /// The radius is measured to the stroke's center, so half the stroke is subtracted. At size 50
    /// the outer radius is 46 and the inner radius is 50 - 8 - 4 - 4 = 34.
    /// </summary>
    private double OuterRadiusVu => Math.Max(0, 50.0 - OuterStrokeWidthVu / 2.0);
    private double InnerRadiusVu => Math.Max(0, 50.0 - OuterStrokeWidthVu - RingsGapVu - InnerStrokeWidthVu / 2.0);
    private double OuterCircumferenceVu => 2.0 * Math.PI * OuterRadiusVu;
    private double InnerCircumferenceVu => 2.0 * Math.PI * InnerRadiusVu;

    /// <summary>
    /// The dash and the gap are each a full circumference long, so the dash offset alone decides
    /// how much of the ring is visible.
    /// </summary>
    private string GetDashArray(double circumference)
    {
        return FormatNumber(circumference) + " " + FormatNumber(circumference);
    }

    /// <summary>
    /// Example: circumference 100 at 25% gives an offset of 75, leaving a quarter of the ring
    /// drawn.
    /// </summary>
    private string GetDashOffset(double circumference, double percent)
    {
        double value = ClampPercent(percent);
        double offset = circumference * (1.0 - value / 100.0);
        return FormatNumber(offset);
    }

    /// <summary>
    /// Invariant culture keeps a dot as the decimal separator even under cultures that use a comma.
    /// The format keeps at most three decimals.
    /// </summary>
    private string FormatNumber(double value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// NaN, infinity and negative values become 0, and anything above 100 becomes 100.
    /// </summary>
    private double ClampPercent(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            return 0;
        }

        if (value < 0)
        {
            return 0;
        }

        if (value > 100)
        {
            return 100;
        }

        return value;
    }

    /// <summary>
    /// Sizes up to 49 use Small, 50 to 74 use Medium, and 75 and up use Large, so the default of 50
    /// is Medium.
    /// </summary>
    private MudBlazor.Size IconSize => size switch
    {
        <= 49 => MudBlazor.Size.Small,
        < 75 => MudBlazor.Size.Medium,
        _ => MudBlazor.Size.Large
    };
}
