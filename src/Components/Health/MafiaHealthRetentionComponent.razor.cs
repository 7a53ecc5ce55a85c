/*
 * Works out bar sizes for a retention chart that follows each new-player cohort over time.
 * GetGlobalMaxValue finds the largest starting cohort size. The GetRetentionData variants then
 * express every count as a percentage of that one maximum, so bars from different cohorts share a
 * single scale. The razor markup is expected to call GetGlobalMaxValue first and pass its result
 * to whichever variant matches the cohort's age.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Health;

public partial class MafiaHealthRetentionComponent : BaseViewComponent
{
    [Parameter] public CalnoLix.Models.QueryResults.GetMafiaHealthQueryResult HealthData { get; set; }

    /// <summary>
    /// Returns 1 when no data is bound, so callers never divide by zero before data arrives.
    /// </summary>
    private int GetGlobalMaxValue()
    {
        if (HealthData == null)
            return 1;

        // Only starting cohort sizes are gathered here, not the later active counts, because a
        // cohort should not grow after it starts.
        var allValues = new List<int>();

        if (HealthData.NewPlayersStarted3YearsAgo != null)
            allValues.Add(HealthData.NewPlayersStarted3YearsAgo.InitialNumber);
        if (HealthData.NewPlayersStarted2YearsAgo != null)
            allValues.Add(HealthData.NewPlayersStarted2YearsAgo.InitialNumber);
        if (HealthData.NewPlayersStarted1YearAgo != null)
            allValues.Add(HealthData.NewPlayersStarted1YearAgo.InitialNumber);
        // This count is added unconditionally, so the list is never empty and Max cannot throw.
        allValues.Add(HealthData.NewPlayersStartedLastYear);

        return allValues.Max();
    }

    /// <summary>
    /// Builds four points for the oldest cohort: start, two years ago, one year ago and now. Each
    /// point is tagged with a style key. For example, with a global max of 200 and InitialNumber
    /// 50, the first point is (50, 25.0, "initial").
    /// </summary>
    private List<(int value, double percentage, string style)> GetRetentionData(
        CalnoLix.Models.QueryResults.GetMafiaHealthQueryResult.RetentionRecord data,
        int globalMaxValue)
    {
        if (data == null)
            return [];

        var record = data;

        return
        [
            (record.InitialNumber, globalMaxValue > 0 ? (double)record.InitialNumber / globalMaxValue * 100 : 0, "initial"),
            (record.ActiveTwoYearsAgo, globalMaxValue > 0 ? (double)record.ActiveTwoYearsAgo / globalMaxValue * 100 : 0, "two-years"),
            (record.ActiveYearAgo, globalMaxValue > 0 ? (double)record.ActiveYearAgo / globalMaxValue * 100 : 0, "one-year"),
            (record.ActiveNow, globalMaxValue > 0 ? (double)record.ActiveNow / globalMaxValue * 100 : 0, "current")
        ];
    }

    /// <summary>
    /// Same scaling as GetRetentionData, but with no two-years-ago point, for a cohort that is only
    /// two years old.
    /// </summary>
    private List<(int value, double percentage, string style)> GetRetentionData2Years(
        CalnoLix.Models.QueryResults.GetMafiaHealthQueryResult.RetentionRecord data,
        int globalMaxValue)
    {
        if (data == null)
            return [];

        var record = data;

        return
        [
            (record.InitialNumber, globalMaxValue > 0 ? (double)record.InitialNumber / globalMaxValue * 100 : 0, "initial"),
            (record.ActiveYearAgo, globalMaxValue > 0 ? (double)record.ActiveYearAgo / globalMaxValue * 100 : 0, "one-year"),
            (record.ActiveNow, globalMaxValue > 0 ? (double)record.ActiveNow / globalMaxValue * 100 : 0, "current")
        ];
    }

    /// <summary>
    /// Only start and now, for the newest tracked cohort.
    /// </summary>
    private List<(int value, double percentage, string style)> GetRetentionData1Year(
        CalnoLix.Models.QueryResults.GetMafiaHealthQueryResult.RetentionRecord data,
        int globalMaxValue)
    {
        if (data == null)
            return [];

        var record = data;

        return
        [
            (record.InitialNumber, globalMaxValue > 0 ? (double)record.InitialNumber / globalMaxValue * 100 : 0, "initial"),
            (record.ActiveNow, globalMaxValue > 0 ? (double)record.ActiveNow / globalMaxValue * 100 : 0, "current")
        ];
    }
}
