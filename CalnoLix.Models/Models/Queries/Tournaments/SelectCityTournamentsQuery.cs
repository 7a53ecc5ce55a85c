using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// A page of tournaments matching the filter (Skip/Take null means all). Null or empty filters
/// mean no restriction. IsOverTime true keeps finished tournaments, false upcoming ones.
/// MilstoneCountStart/End bound the number of participants.
/// </summary>
public class SelectCityTournamentsQuery : IQuery
{
    public SelectCityTournamentsQuery()
    {
    }

    public SelectCityTournamentsQuery(
        MafiaOrganizations[]? Organizations,
        Regions[]? Regions,
        string? SearchText,
        DateTime? DateFrom,
        DateTime? DateTo,
        int? MilstoneCountStart,
        int? MilstoneCountEnd,
        bool? IsOverTime,
        int[]? Years,
        Cities[]? Cities,
        bool? HasVideo,
        int? Skip,
        int? Take)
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
        this.Cities = Cities;
        this.HasVideo = HasVideo;
        this.Skip = Skip;
        this.Take = Take;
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
    public Cities[]? Cities { get; set; }
    public bool? HasVideo { get; set; }
    public int? Skip { get; set; }
    public int? Take { get; set; }
}
