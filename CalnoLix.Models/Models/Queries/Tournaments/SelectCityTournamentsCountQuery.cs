/*
 * Carries the filters of SelectCityTournamentsQuery except Cities, Skip and Take, so the count
 * covers every matching tournament rather than one page and cannot follow a city filter. The
 * constructor parameters share the property names, so each assignment writes through this; without
 * that prefix, each parameter would be assigned to itself and the properties would stay null.
 */
using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// The number of tournaments matching the filter; the filters mean the same as in
/// SelectCityTournamentsQuery.
/// </summary>
public class SelectCityTournamentsCountQuery : IQuery
{
    public SelectCityTournamentsCountQuery()
    {
    }

    /// <summary>
    /// Positional arguments must follow this order exactly. The two adjacent int? bounds and the
    /// nullable arrays still compile when swapped, so a swap fails silently.
    /// </summary>
    public SelectCityTournamentsCountQuery(
        MafiaOrganizations[]? Organizations,
        Regions[]? Regions,
        string? SearchText,
        DateTime? DateFrom,
        DateTime? DateTo,
        int? MilstoneCountStart,
        int? MilstoneCountEnd,
        bool? IsOverTime,
        int[]? Years,
        bool? HasVideo)
    {
        this.Organizations = Organizations;
        this.Regions = Regions;
        this.SearchText = SearchText;
        this.DateFrom = DateFrom;
        this.DateTo = DateTo;
        this.MilstoneCountStart = MilstoneCountStart;
        this.MilstoneCountEnd = MilstoneCountEnd;
        this.IsOverTime = IsOverTime;
        this.Years = Years;
        this.HasVideo = HasVideo;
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
