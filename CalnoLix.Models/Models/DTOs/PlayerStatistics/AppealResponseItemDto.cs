namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// One answer to an appeal. Level 1 is the judge, level 2 the review panel (ВАР/ГС); Decision is
/// 1 accepted, 2 partly accepted, anything else rejected.
/// </summary>
public class AppealResponseItemDto
{
    public byte Level { get; set; }
    public byte Decision { get; set; }
}
