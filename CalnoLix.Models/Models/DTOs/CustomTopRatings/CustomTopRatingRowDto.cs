namespace CalnoLix.Models.DTOs.CustomTopRatings;

public class CustomTopRatingRowDto
{
    public int Place { get; set; }

    public MafiaPlayerInfoDto? Player { get; set; }

    /// <summary>Second player of a pair rating; null for single players.</summary>
    public MafiaPlayerInfoDto? Partner { get; set; }

    /// <summary>Games (or tournaments) the row is based on.</summary>
    public int RelevantGames { get; set; }

    /// <summary>Set for templates whose rows are tournament results.</summary>
    public int? TournamentId { get; set; }

    public string? TournamentName { get; set; }

    public DateTime? TournamentDate { get; set; }

    public int? TournamentPlace { get; set; }

    /// <summary>One value per column of the result.</summary>
    public List<CustomTopRatingMetricValueDto> Metrics { get; set; } = new();
}
