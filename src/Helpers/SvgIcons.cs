/*
 * Produces inline SVG strings for the app's icons. GetIcon turns the optional colours into CSS
 * values through ToCss, Draw builds the icon's shapes on the 32-unit grid from the Ring, Dot, Text
 * and StarPath primitives, and Wrap puts those shapes into the scaling svg. Nothing is cached and
 * no state is shared, so each call builds a fresh string. Every coordinate passes through N, so
 * the markup is the same under any current culture.
 */
using System.Globalization;

namespace CalnoLix.WebUI.Helpers;

/// <summary>
/// Inline SVG markup for each MafiaIcon, for a MudIcon's Icon. The shapes are drawn on a 32×32 grid
/// inside a nested svg that fills its parent, so they fit both ViewBox "0 0 32 32" and MudBlazor's
/// default "0 0 24 24". The first colour paints the outline, the second the inner details (it falls
/// back to the first); without colours the icon takes the current text colour.
/// </summary>
public class SvgIcons
{
    /// <summary>
    /// The flag is drawn in these fixed colours, so the UkraineFlag icon ignores both colours a
    /// caller passes.
    /// </summary>
    private const string UkraineBlue = "#0057b7";
    private const string UkraineYellow = "#ffd700";

    /// <summary>
    /// The markup is built synchronously, and the returned Task is already complete.
    /// </summary>
    public Task<string> GetIcon(MafiaIcon icon, MafiaColor? color = null, MafiaColor? secondColor = null)
    {
        // A null color maps to currentColor, so the outline follows the surrounding text colour.
        string main = ToCss(color);
        // Only a null secondColor falls back to the main colour. A non-null value that ToCss does
        // not list becomes currentColor, not the main colour.
        string detail = secondColor is null ? main : ToCss(secondColor);
        return Task.FromResult(Wrap(Draw(icon, main, detail)));
    }

    /// <summary>
    /// Most entries are fixed hex colours, but the three Text entries return MudBlazor palette
    /// variables and so follow the active theme. Null and any unlisted value give currentColor.
    /// </summary>
    public static string ToCss(MafiaColor? color) => color switch
    {
        MafiaColor.Dark => "#27272f",
        MafiaColor.Dark2 => "#373740",
        MafiaColor.Light => "#ffffff",
        MafiaColor.Light2 => "#f0f0f0",
        MafiaColor.TextPrimary => "var(--mud-palette-text-primary)",
        MafiaColor.TextSecondary => "var(--mud-palette-text-secondary)",
        MafiaColor.TextAccent => "var(--mud-palette-primary)",
        MafiaColor.LightGray => "#d3d3d3",
        MafiaColor.Red => "#e53935",
        MafiaColor.Blue => "#1e88e5",
        MafiaColor.Green => "#43a047",
        MafiaColor.Yellow => "#fdd835",
        MafiaColor.Orange => "#fb8c00",
        MafiaColor.Purple => "#8e24aa",
        MafiaColor.Pink => "#d81b60",
        MafiaColor.Teal => "#00897b",
        MafiaColor.Cyan => "#00acc1",
        MafiaColor.Indigo => "#3949ab",
        MafiaColor.Black => "#000000",
        MafiaColor.Lime => "#c0ca33",
        MafiaColor.Amber => "#ffb300",
        MafiaColor.Brown => "#6d4c41",
        MafiaColor.Gray => "#757575",
        MafiaColor.Slate => "#607d8b",
        MafiaColor.Navy => "#1a237e",
        MafiaColor.Olive => "#808000",
        MafiaColor.Maroon => "#800000",
        MafiaColor.Coral => "#ff7f50",
        MafiaColor.Turquoise => "#40e0d0",
        _ => "currentColor"
    };

    /// <summary>
    /// The nested svg takes the full size of its parent and maps the 32-unit drawing onto it.
    /// Inside an outer viewBox of 0 0 24 24, a shape at x 32 lands at 24, a scale of 0.75.
    /// </summary>
    private static string Wrap(string content) =>
        $"<svg x=\"0\" y=\"0\" width=\"100%\" height=\"100%\" viewBox=\"0 0 32 32\">{content}</svg>";

    /// <summary>
    /// m paints outlines and main fills, and d paints the details; both colour strings go into the
    /// attributes unchanged. Skull and SheriffTokenWithHole use the evenodd fill rule, so their
    /// inner subpaths (the eyes and nose, the centre circle) are cut out of the main shape. Any
    /// icon without a case falls back to a plain ring of radius 12.
    /// </summary>
    private static string Draw(MafiaIcon icon, string m, string d) => icon switch
    {
        MafiaIcon.Skull =>
            $"<path fill=\"{m}\" fill-rule=\"evenodd\" d=\"M16 3C9.4 3 5 7.6 5 13.5c0 3.6 1.7 6.3 4 7.8V26a2 2 0 0 0 2 2h10a2 2 0 0 0 2-2v-4.7c2.3-1.5 4-4.2 4-7.8C27 7.6 22.6 3 16 3zM11.5 11a3 3 0 1 1 0 6 3 3 0 0 1 0-6zm9 0a3 3 0 1 1 0 6 3 3 0 0 1 0-6zM16 17.5l2 3h-4z\"/>"
            + $"<path stroke=\"{d}\" stroke-width=\"1.5\" d=\"M13 24v4M16 24v4M19 24v4\"/>",
        MafiaIcon.Percent =>
            Ring(9, 9, 4, m) + Ring(23, 23, 4, m)
            + $"<path stroke=\"{d}\" stroke-width=\"3\" stroke-linecap=\"round\" d=\"M25 5L7 27\"/>",
        MafiaIcon.Biceps =>
            $"<path fill=\"{m}\" d=\"M6 27c-1.5 0-2.5-1-2.5-2.5 0-5 2-11 5-15.5L12 4c1-1.4 3-1.6 4.2-.4l1.3 1.3c.9.9.9 2.4 0 3.3L15 11l-1.6 5.2c2-1.6 4.4-2.4 7-2.2 4.5.4 8.1 3.9 8.1 7.8 0 3.1-2.5 5.2-5.5 5.2z\"/>"
            + $"<path fill=\"none\" stroke=\"{d}\" stroke-width=\"1.5\" stroke-linecap=\"round\" d=\"M16 21c1.5-1.5 4-2 6-1\"/>",
        MafiaIcon.Top3 =>
            $"<path fill=\"{m}\" d=\"M12 10h8v19h-8zM3 16h8v13H3zM21 20h8v9h-8z\"/>"
            + Text(16, 8, "1", d, 8) + Text(7, 14, "2", d, 6) + Text(25, 18, "3", d, 6),
        MafiaIcon.Hourglass =>
            $"<path fill=\"none\" stroke=\"{m}\" stroke-width=\"2\" stroke-linejoin=\"round\" d=\"M7 3h18M7 29h18M9 3c0 7 7 9 7 13s-7 6-7 13M23 3c0 7-7 9-7 13s7 6 7 13\"/>"
            + $"<path fill=\"{d}\" d=\"M11.5 8h9c-1 2.5-4.5 4-4.5 5.5 0-1.5-3.5-3-4.5-5.5zM10.5 27c.5-3 5.5-5 5.5-7 0 2 5 4 5.5 7z\"/>",
        MafiaIcon.SheriffTokenWithHole =>
            $"<path fill=\"{m}\" fill-rule=\"evenodd\" d=\"{StarPath(16, 16.5, 14, 6.5)}M16 12.5a4 4 0 1 0 0 8 4 4 0 1 0 0-8z\"/>"
            + Ring(16, 16.5, 5.5, d, 1),
        MafiaIcon.Revolut =>
            $"<rect x=\"3\" y=\"3\" width=\"26\" height=\"26\" rx=\"7\" fill=\"none\" stroke=\"{m}\" stroke-width=\"2.5\"/>"
            + Text(16, 23, "R", d, 18),
        MafiaIcon.PayPal =>
            Ring(16, 16, 13, m) + Text(14.5, 22, "P", d, 15) + Text(18.5, 24, "P", d, 15, 0.6),
        MafiaIcon.Usdt =>
            Ring(16, 16, 13, m) + Text(16, 22.5, "₮", d, 17),
        MafiaIcon.Eur =>
            Ring(16, 16, 13, m) + Text(16, 22.5, "€", d, 17),
        MafiaIcon.Usd =>
            Ring(16, 16, 13, m) + Text(16, 22.5, "$", d, 17),
        MafiaIcon.Sad =>
            Ring(16, 16, 13, m) + Dot(11.5, 13, 2, d) + Dot(20.5, 13, 2, d)
            + $"<path fill=\"none\" stroke=\"{d}\" stroke-width=\"2.2\" stroke-linecap=\"round\" d=\"M10.5 23c3-3.5 8-3.5 11 0\"/>",
        MafiaIcon.Happy =>
            Ring(16, 16, 13, m) + Dot(11.5, 13, 2, d) + Dot(20.5, 13, 2, d)
            + $"<path fill=\"none\" stroke=\"{d}\" stroke-width=\"2.2\" stroke-linecap=\"round\" d=\"M10.5 19.5c3 3.5 8 3.5 11 0\"/>",
        MafiaIcon.Eyes =>
            $"<path fill=\"none\" stroke=\"{m}\" stroke-width=\"2\" d=\"M2 16c2-4 4.5-6 7.5-6s5.5 2 6.5 6c-1 4-3.5 6-6.5 6S4 20 2 16zM16 16c1-4 3.5-6 6.5-6s5.5 2 7.5 6c-2 4-4.5 6-7.5 6S17 20 16 16z\"/>"
            + Dot(9.5, 16, 2.8, d) + Dot(22.5, 16, 2.8, d),
        MafiaIcon.Team =>
            Dot(16, 9, 4.5, m) + $"<path fill=\"{m}\" d=\"M8 27c0-5 3.6-9 8-9s8 4 8 9z\"/>"
            + Dot(6.5, 12, 3.2, d) + $"<path fill=\"{d}\" d=\"M1 26c0-4 2.5-7 5.5-7 1.3 0 2.4.5 3.3 1.3C8.1 22 7 24 7 26z\"/>"
            + Dot(25.5, 12, 3.2, d) + $"<path fill=\"{d}\" d=\"M31 26c0-4-2.5-7-5.5-7-1.3 0-2.4.5-3.3 1.3 1.7 1.7 2.8 3.7 2.8 5.7z\"/>",
        MafiaIcon.Star =>
            $"<path fill=\"{m}\" d=\"{StarPath(16, 16.5, 14, 6)}\"/>",
        MafiaIcon.Trophy =>
            $"<path fill=\"{m}\" d=\"M9 3h14v8c0 4-3 7-7 7s-7-3-7-7zM14 18h4v5h-4zM9 25h14v4H9z\"/>"
            + $"<path fill=\"none\" stroke=\"{d}\" stroke-width=\"2\" d=\"M9 6H4c0 4 2 7 5.5 7.5M23 6h5c0 4-2 7-5.5 7.5\"/>",
        MafiaIcon.Artifact =>
            $"<path fill=\"{m}\" d=\"M9 4h14l6 8-13 17L3 12z\"/>"
            + $"<path fill=\"none\" stroke=\"{d}\" stroke-width=\"1.2\" stroke-opacity=\"0.6\" d=\"M3 12h26M9 4l7 25M23 4l-7 25M9 4l3 8 4-8 4 8 3-8\"/>",
        MafiaIcon.Calendar =>
            $"<rect x=\"4\" y=\"6\" width=\"24\" height=\"23\" rx=\"3\" fill=\"none\" stroke=\"{m}\" stroke-width=\"2\"/>"
            + $"<path fill=\"{m}\" d=\"M4 9a3 3 0 0 1 3-3h18a3 3 0 0 1 3 3v3H4z\"/><path stroke=\"{m}\" stroke-width=\"2.5\" stroke-linecap=\"round\" d=\"M10 3v5M22 3v5\"/>"
            + Dot(10, 17, 1.6, d) + Dot(16, 17, 1.6, d) + Dot(22, 17, 1.6, d) + Dot(10, 23, 1.6, d) + Dot(16, 23, 1.6, d),
        MafiaIcon.Dice =>
            $"<rect x=\"4\" y=\"4\" width=\"24\" height=\"24\" rx=\"5\" fill=\"none\" stroke=\"{m}\" stroke-width=\"2.5\"/>"
            + Dot(10.5, 10.5, 2.3, d) + Dot(16, 16, 2.3, d) + Dot(21.5, 21.5, 2.3, d) + Dot(21.5, 10.5, 2.3, d) + Dot(10.5, 21.5, 2.3, d),
        MafiaIcon.Lightning =>
            $"<path fill=\"{m}\" d=\"M19 2L6 18h8l-2 12 14-17h-8.5z\"/>",
        MafiaIcon.PieChart =>
            $"<path fill=\"{m}\" d=\"M14 5.1A12 12 0 1 0 26.9 18H14z\"/><path fill=\"{d}\" d=\"M17 2v13h13A13 13 0 0 0 17 2z\"/>",
        MafiaIcon.DonutChart =>
            Ring(16, 16, 11, m, 5, 0.45)
            + $"<path fill=\"none\" stroke=\"{d}\" stroke-width=\"5\" d=\"M16 5a11 11 0 0 1 10.5 14.3\"/>",
        MafiaIcon.UkraineFlag =>
            $"<rect x=\"2\" y=\"6\" width=\"28\" height=\"10\" fill=\"{UkraineBlue}\"/><rect x=\"2\" y=\"16\" width=\"28\" height=\"10\" fill=\"{UkraineYellow}\"/>",
        _ => Ring(16, 16, 12, m)
    };

    /// <summary>
    /// Ring draws only a stroke. The defaults give a solid 2.5-unit line, and DonutChart passes
    /// width 5 with opacity 0.45 to lay a faint full track under its d-coloured arc.
    /// </summary>
    private static string Ring(double cx, double cy, double r, string color, double width = 2.5, double opacity = 1) =>
        $"<circle cx=\"{N(cx)}\" cy=\"{N(cy)}\" r=\"{N(r)}\" fill=\"none\" stroke=\"{color}\" stroke-width=\"{N(width)}\" stroke-opacity=\"{N(opacity)}\"/>";

    /// <summary>
    /// Dot is a filled circle with no stroke, used for eyes, dice pips and heads.
    /// </summary>
    private static string Dot(double cx, double cy, double r, string color) =>
        $"<circle cx=\"{N(cx)}\" cy=\"{N(cy)}\" r=\"{N(r)}\" fill=\"{color}\"/>";

    /// <summary>
    /// Because of text-anchor middle, x is the glyph's horizontal centre, while y is its baseline,
    /// so the glyph rises above it. Top3's digits therefore sit at y 8, 14 and 18, just above their
    /// bars at 10, 16 and 20.
    /// </summary>
    private static string Text(double x, double y, string text, string color, double size, double opacity = 1) =>
        $"<text x=\"{N(x)}\" y=\"{N(y)}\" fill=\"{color}\" fill-opacity=\"{N(opacity)}\" font-size=\"{N(size)}\" font-weight=\"700\" font-family=\"Arial, sans-serif\" text-anchor=\"middle\">{text}</text>";

    /// <summary>
    /// A closed five-pointed star path, first point up.
    /// </summary>
    private static string StarPath(double cx, double cy, double outer, double inner)
    {
        var parts = new List<string>();
        // Ten vertices alternate between the outer and inner radius, giving five points and five
        // notches.
        for (int i = 0; i < 10; i++)
        {
            double r = i % 2 == 0 ? outer : inner;
            // Each step turns by π/5 (36°) from a start offset of -π/2. Since SVG's y axis points
            // down, i = 0 lies straight above the centre.
            double angle = Math.PI / 5 * i - Math.PI / 2;
            // The first vertex opens the path with M and the rest draw lines with L; each part
            // starts with its letter, so no separator is needed. For Star (16, 16.5, 14, 6), i = 0
            // gives M16 2.5, and i = 1 (inner radius, -54°) gives L19.53 11.65.
            parts.Add((i == 0 ? "M" : "L") + N(cx + r * Math.Cos(angle)) + " " + N(cy + r * Math.Sin(angle)));
        }

        // z closes the outline back to the top point. SheriffTokenWithHole appends its circle
        // subpath after this.
        return string.Concat(parts) + "z";
    }

    /// <summary>
    /// Keeps at most two decimals and drops trailing zeros, in invariant culture so the decimal
    /// mark is always a point: 16 gives 16, 2.5 gives 2.5, and 19.5278 gives 19.53.
    /// </summary>
    private static string N(double value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
