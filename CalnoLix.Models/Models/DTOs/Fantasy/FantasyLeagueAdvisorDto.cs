namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>An advisor approved for a league, which a team can take on.</summary>
public class FantasyLeagueAdvisorDto
{
    public int Id { get; set; }

    public FantasyAdvisorTypes AdvisorType { get; set; }

    public string AdvisorName { get; set; } = string.Empty;

    public string AdvisorDescription { get; set; } = string.Empty;

    public string? AdvisorImage { get; set; }

    /// <summary>Points the advisor brings each time it triggers.</summary>
    public decimal Points { get; set; }

    public bool? Active { get; set; }

    public int? SortOrder { get; set; }
}
