/*
 * Prepares tournament-count bars and trend labels for three yearly periods.
 * GetTournamentsChartData produces one row for all tournaments and one for big tournaments.
 * GetPercentageChange turns two counts into a signed change, which GetOverallTrendText formats as
 * a label. GetTrendClass picks a colour class from the same comparison of the oldest and latest
 * periods.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Health;

public partial class MafiaHealthTournamentsComponent : BaseViewComponent
{
    [Parameter] public CalnoLix.Models.QueryResults.GetMafiaHealthQueryResult HealthData { get; set; }

    private List<(string group, int twoYearsAgo, int oneYearAgo, int lastYear, double t2Percent, double t1Percent, double t0Percent)> GetTournamentsChartData()
    {
        if (HealthData == null)
            return [];

        // Each row is scaled to its own maximum. Big-tournament bars therefore fill the width even
        // though their counts are smaller than the totals.
        var maxTournaments = Math.Max(
            Math.Max(HealthData.TotalTournamentsCount.TournamentsPerYear2YearsAgo, HealthData.TotalTournamentsCount.TournamentsPerYear1YearAgo),
            HealthData.TotalTournamentsCount.TournamentsPerYearLastYear);
        var maxBigTournaments = Math.Max(
            Math.Max(HealthData.BigTournamentsCount.TournamentsPerYear2YearsAgo, HealthData.BigTournamentsCount.TournamentsPerYear1YearAgo),
            HealthData.BigTournamentsCount.TournamentsPerYearLastYear);

        return
        [
            ("Все турниры",
                HealthData.TotalTournamentsCount.TournamentsPerYear2YearsAgo,
                HealthData.TotalTournamentsCount.TournamentsPerYear1YearAgo,
                HealthData.TotalTournamentsCount.TournamentsPerYearLastYear,
                maxTournaments == 0 ? 0 : 100d * HealthData.TotalTournamentsCount.TournamentsPerYear2YearsAgo / maxTournaments,
                maxTournaments == 0 ? 0 : 100d * HealthData.TotalTournamentsCount.TournamentsPerYear1YearAgo / maxTournaments,
                maxTournaments == 0 ? 0 : 100d * HealthData.TotalTournamentsCount.TournamentsPerYearLastYear / maxTournaments),
            ("Большие турниры (30+)",
                HealthData.BigTournamentsCount.TournamentsPerYear2YearsAgo,
                HealthData.BigTournamentsCount.TournamentsPerYear1YearAgo,
                HealthData.BigTournamentsCount.TournamentsPerYearLastYear,
                maxBigTournaments == 0 ? 0 : 100d * HealthData.BigTournamentsCount.TournamentsPerYear2YearsAgo / maxBigTournaments,
                maxBigTournaments == 0 ? 0 : 100d * HealthData.BigTournamentsCount.TournamentsPerYear1YearAgo / maxBigTournaments,
                maxBigTournaments == 0 ? 0 : 100d * HealthData.BigTournamentsCount.TournamentsPerYearLastYear / maxBigTournaments)
        ];
    }

    private double GetPercentageChange(int current, int previous)
    {
        // With no baseline, any growth is reported as 100 percent and no growth as 0.
        if (previous == 0)
            return current > 0 ? 100 : 0;
        // For example, previous 40 and current 50 give (10 / 40) * 100 = 25.
        return (double)(current - previous) / previous * 100;
    }

    private string GetTrendClass(int period0, int period1, int period2)
    {
        // Only the oldest period (period0) and the latest period (period2) decide the colour.
        // Equal values give the neutral class.
        if (period2 > period0)
            return "health-bar-green";
        if (period2 < period0)
            return "health-bar-red";
        return "health-bar-neutral";
    }

    private string GetOverallTrendText(int period0, int period2)
    {
        // Arguments are swapped relative to this method's order, so period2 is the current value
        // and period0 the baseline.
        var change = GetPercentageChange(period2, period0);
        // A plus sign is added for zero or growth, while negatives already carry their minus. F0
        // rounds to whole percent, so 40 to 50 shows "+25%" and 50 to 40 shows "-20%".
        return $"{(change >= 0 ? "+" : "")}{change:F0}%";
    }
}
