namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>An artifact approved for a league, which a team can attach to one of its players.</summary>
public class FantasyLeagueArtifactDto
{
    public int Id { get; set; }

    public int LeagueId { get; set; }

    public FantasyArtifactTypes ArtifactType { get; set; }

    public string ArtifactName { get; set; } = string.Empty;

    public string ArtifactDescription { get; set; } = string.Empty;

    public string? Lore { get; set; }

    public string? ArtifactImage { get; set; }

    /// <summary>Points the artifact brings each time it triggers.</summary>
    public decimal Points { get; set; }

    public bool? Active { get; set; }

    public int? SortOrder { get; set; }

    public DateTime DateCreated { get; set; }
}
