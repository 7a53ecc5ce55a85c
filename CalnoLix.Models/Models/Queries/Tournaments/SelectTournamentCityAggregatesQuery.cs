/*
 * Carries the filters of SelectCityTournamentsQuery except Cities, Skip and Take, so the
 * aggregates cover every matching tournament. The camel-case parameters differ from the property
 * names, so the constructor needs no this prefix. The parameterless constructor leaves every
 * filter null.
 */
using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// Tournament counts per city for the map, over the tournaments matching the filter; the filters
/// mean the same as in SelectCityTournamentsQuery.
/// </summary>
public class SelectTournamentCityAggregatesQuery : IQuery
{
    public SelectTournamentCityAggregatesQuery()
    {
    }

    /// <summary>
    /// Positional arguments must follow this order. Swapping the two int? bounds, or the two
    /// DateTime? values, still compiles and silently changes the filter.
    /// </summary>
    public SelectTournamentCityAggregatesQuery(
        MafiaOrganizations[]? organizations,
        Regions[]? regions,
        string? searchText,
        DateTime? dateFrom,
        DateTime? dateTo,
        int? milstoneCountStart,
        int? milstoneCountEnd,
        bool? isOverTime,
        int[]? years,
        bool? hasVideo)
    {
        Organizations = organizations;
        Regions = regions;
        SearchText = searchText;
        DateFrom = dateFrom;
        // Dates are stored as given; unlike SelectActualWeekTournamentsQuery, nothing trims them
        // to whole days.
        DateTo = dateTo;
        MilstoneCountStart = milstoneCountStart;
        MilstoneCountEnd = milstoneCountEnd;
        IsOverTime = isOverTime;
        Years = years;
        HasVideo = hasVideo;
    }

    public MafiaOrganizations[]? Organizations { get; set; }
    public Regions[]? Regions { get; set; }
    public string? SearchText { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public int? MilstoneCountStart { get; set; }
    public int? MilstoneCountEnd { get; set; }
    public bool? IsOverTime { get; set; }
    public int[]? Years { get; set; }
    public bool? HasVideo { get; set; }
}
