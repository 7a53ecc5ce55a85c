namespace CalnoLix.Models.DTOs.Base;

/// <summary>
/// Games of the given organisations within the dates, for the organisation statistics page.
/// </summary>
public class GetMafiaOrgStatisticsFilter
{
    public MafiaOrganizations[] Organizations { get; set; } = [];

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }
}
