/*
 * Computes display values for unique-player bars over 6- and 12-month intervals: bar heights
 * scaled against the largest of the four period counts, and the percent change between two
 * periods.
 */
using CalnoLix.Models.QueryResults;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Health;

public partial class MafiaHealthUniquePlayersComponent
{
    [Parameter]
    public GetMafiaHealthQueryResult? HealthData { get; set; }

    private int GetBarHeight(int value, int maxValue)
    {
        if (maxValue == 0) return 20;
        // Heights run from a floor of 20 up to 80 at the maximum, e.g. value 10 of max 40 gives
        // 20, and value 40 gives 80.
        return Math.Max(20, (int)(80.0 * value / maxValue));
    }

    private int GetMaxValue6Months()
    {
        if (HealthData == null) return 1;
        return Math.Max(
            Math.Max(
                HealthData.UniquePlayer6MonthsInterval.RecentPeriod,
                HealthData.UniquePlayer6MonthsInterval.PreviousPeriod),
            Math.Max(
                HealthData.UniquePlayer6MonthsInterval.TwoPeriodsAgo,
                HealthData.UniquePlayer6MonthsInterval.ThreePeriodsAgo));
    }

    private int GetMaxValue12Months()
    {
        if (HealthData == null) return 1;
        return Math.Max(
            Math.Max(
                HealthData.UniquePlayer12MonthsInterval.RecentPeriod,
                HealthData.UniquePlayer12MonthsInterval.PreviousPeriod),
            Math.Max(
                HealthData.UniquePlayer12MonthsInterval.TwoPeriodsAgo,
                HealthData.UniquePlayer12MonthsInterval.ThreePeriodsAgo));
    }

    private double GetPercentageChange(int recentPeriod, int previousPeriod)
    {
        // With no previous players, any growth reports 100 percent and none reports 0, avoiding
        // division by zero.
        if (previousPeriod == 0)
            return recentPeriod > 0 ? 100 : 0;

        // For example, 150 against 120 gives 25.
        return (double)(recentPeriod - previousPeriod) / previousPeriod * 100;
    }
}
