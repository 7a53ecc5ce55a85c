/*
 * Builds a list of hex colors that are easy to tell apart. The hue steps by the golden ratio
 * conjugate, saturation and lightness cycle, and each HSL triple is converted to RGB.
 */
namespace CalnoLix.WebUI.Components.Shared;

public static class ColorGenerator
{
    public static List<string> GenerateColors(int count)
    {
        List<string> colors = [];
        const double goldenRatioConjugate = 0.618033988749895;

        // A count of zero or less returns an empty list.
        for (int i = 0; i < count; i++)
        {
            // The hue wraps into [0,1): i=1 gives 0.618, and i=2 gives 1.236 % 1 = 0.236, which
            // spreads neighbouring colors apart.
            double hue = (i * goldenRatioConjugate) % 1.0;
            // Saturation cycles through 0.65 to 0.85 every five colors, and lightness cycles
            // through 0.55, 0.45 and 0.35 every three.
            double saturation = 0.65 + (i % 5) * 0.05;
            double lightness = 0.55 - (i % 3) * 0.1;

            string hexColor = HslToHex(hue, saturation, lightness);
            colors.Add(hexColor);
        }
        
        return colors;
    }
    
    private static string HslToHex(double h, double s, double l)
    {
        double r, g, b;

        if (s == 0)
        {
            r = g = b = l;
        }
        else
        {
            Func<double, double, double, double> hue2rgb = (double p, double q, double t) =>
            {
                if (t < 0)
                    t += 1;
                if (t > 1)
                    t -= 1;
                if (t < 1.0 / 6.0)
                    return p + (q - p) * 6 * t;
                if (t < 1.0 / 2.0)
                    return q;
                if (t < 2.0 / 3.0)
                    return p + (q - p) * (2.0 / 3.0 - t) * 6;
                return p;
            };

            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;

            // Hue offsets of plus or minus 1/3 may leave [0,1]; hue2rgb wraps them back before
            // choosing a segment.
            r = hue2rgb(p, q, h + 1.0 / 3.0);
            g = hue2rgb(p, q, h);
            b = hue2rgb(p, q, h - 1.0 / 3.0);
        }
        
        // Channels are truncated, not rounded, so 1.0 becomes 255 (FF) and 0.999 becomes 254.
        int red = (int)(r * 255);
        int green = (int)(g * 255);
        int blue = (int)(b * 255);

        return $"#{red:X2}{green:X2}{blue:X2}";
    }
}
