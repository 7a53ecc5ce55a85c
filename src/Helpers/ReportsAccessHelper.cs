/*
 * Decides whether a report is premium by checking that its URL is absolute and that its path
 * begins with the premium statistics folder.
 */
using System;
using CalnoLix.Models.DTOs;

namespace CalnoLix.WebUI.Helpers
{
    public static class ReportsAccessHelper
    {
        public static bool IsPremiumReport(BlobInfoDto report)
        {
            if (string.IsNullOrWhiteSpace(report.Url))
            {
                return false;
            }

            // Relative or malformed URLs count as non-premium.
            if (!Uri.TryCreate(report.Url, UriKind.Absolute, out var uri))
            {
                return false;
            }

            // Host and query are ignored, and case does not matter; a path without the trailing
            // slash, such as /general-statistics-premium, does not match.
            return uri.AbsolutePath.StartsWith(
                "/general-statistics-premium/",
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
