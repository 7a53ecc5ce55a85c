namespace CalnoLix.Models.DTOs.TournamentPromo;

/// <summary>Printable badge files generated for a tournament.</summary>
public class TournamentPromoFilesDto
{
    /// <summary>Null until generation has started; false once the files are ready.</summary>
    public bool? IsPending { get; set; }

    public int BadgesCount { get; set; }

    public string? GeneratedPlayerBadgesPdfUrl { get; set; }

    public string? GeneratedPlayerBadgesHtmlUrl { get; set; }

    public string? GeneratedTableBadgesPdfUrl { get; set; }

    public string? GeneratedTableBadgesHtmlUrl { get; set; }

    public string? ErrorMessage { get; set; }
}
