using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// Number of tournaments in one city (or online) for the tournaments map.
/// </summary>
public class TournamentCityAggregateDto
{
    public Cities CityCode { get; set; }

    public string CityName { get; set; } = string.Empty;

    /// <summary>
    /// The aggregate of online tournaments, drawn apart from the cities.
    /// </summary>
    public bool IsOnline { get; set; }

    public int TournamentCount { get; set; }

    /// <summary>
    /// Tournaments per organisation, keyed by the organisation's number.
    /// </summary>
    public Dictionary<int, int> OrgBreakdown { get; set; } = new();
}
