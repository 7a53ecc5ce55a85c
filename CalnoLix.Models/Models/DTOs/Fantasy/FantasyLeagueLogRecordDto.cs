namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>Points one team member earned in one tournament, with the events behind them.</summary>
public class FantasyLeagueLogRecordDto
{
    public int MemberId { get; set; }

    public int TournamentId { get; set; }

    public string? TournamentName { get; set; }

    public DateTime? TournamentDate { get; set; }

    public DateTime? DateCalculated { get; set; }

    public int? Participants { get; set; }

    public int? Place { get; set; }

    public int Games { get; set; }

    public decimal Points { get; set; }

    public List<FantasyLeagueLogRecordEventDto> Events { get; set; } = new();

    /// <summary>Points of the table events: those brought by neither an artifact nor an advisor.</summary>
    public decimal CalculateTablePoints()
        => Events?.Where(e => !e.ApprovedArtifactId.HasValue && !e.ApprovedAdvisorId.HasValue).Sum(e => e.CalculatePoints()) ?? 0m;

    public decimal CalculateArtifactPoints()
        => Events?.Where(e => e.ApprovedArtifactId.HasValue).Sum(e => e.CalculatePoints()) ?? 0m;
}
