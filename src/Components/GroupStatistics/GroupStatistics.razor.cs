using CalnoLix.Models;
using CalnoLix.Models.Queries;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Linq;
using System.Text.Json;

namespace CalnoLix.WebUI.Components.GroupStatistics
{
    /// <summary>
    /// Helper class for computing relative highlight values for statistics cells.
    /// </summary>
    internal static class GroupStatisticsHighlightHelper
    {
        private const double MidThreshold = 0.33;
        private const double HighThreshold = 0.67;
        private const string BaseClass = "group-stat-highlight";
        private const string InlineVariantClass = "group-stat-highlight--inline";
        private const string BlockVariantClass = "group-stat-highlight--block";
        private const string LowClass = "group-stat-highlight--low";
        private const string MidClass = "group-stat-highlight--mid";
        private const string HighClass = "group-stat-highlight--high";
        private const string PeakClass = "group-stat-highlight--peak";

        /// <summary>
        /// Returns a CSS class string with a color tier based on the relative position of value within allValues.
        /// </summary>
        /// <param name="allValues">All values in the column used to compute min/max normalization.</param>
        /// <param name="value">The value to highlight.</param>
        /// <param name="inverted">If true, higher values get the low-tier color.</param>
        /// <param name="block">If true, uses the block variant instead of inline.</param>
        public static string GetHighlightClass(IList<double> allValues, double value, bool inverted = false, bool block = false)
        {
            var variantClass = block ? BlockVariantClass : InlineVariantClass;
            if (allValues == null || allValues.Count == 0)
            {
                return $"{BaseClass} {variantClass} {MidClass}";
            }

            // Min and max are taken from the whole column, so one outlier compresses every other
            // value into a single tier.
            var max = allValues.Max();
            var min = allValues.Min();
            var range = max - min;

            // All-equal values have no spread; dividing by zero would give NaN, so they share the
            // middle tier.
            if (range == 0)
            {
                return $"{BaseClass} {variantClass} {MidClass}";
            }

            // Example: min 10, max 30, value 25 gives 0.75, the high tier; inverted it becomes
            // 0.25, the low tier.
            var colorRatio = (value - min) / range;

            if (inverted)
            {
                colorRatio = 1.0 - colorRatio;
            }

            // Clamping covers a value outside allValues, which would otherwise give a ratio below
            // 0 or above 1.
            colorRatio = Math.Clamp(colorRatio, 0, 1);

            return $"{BaseClass} {variantClass} {GetTierClass(colorRatio)}";
        }

        /// <summary>
        /// Tiers: up to 0.33 low, up to 0.67 mid, below 0.9 high, 0.9 and above peak.
        /// </summary>
        private static string GetTierClass(double colorRatio)
        {
            if (colorRatio <= MidThreshold)
            {
                return LowClass;
            }

            if (colorRatio <= HighThreshold)
            {
                return MidClass;
            }

            if (colorRatio < 0.9)
            {
                return HighClass;
            }

            return PeakClass;
        }
    }
}
