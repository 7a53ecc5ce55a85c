namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>A player placed in one slot of a team.</summary>
public class FantasyLeagueUserTeamMemberDto
{
    public int Id { get; set; }

    public int TeamId { get; set; }

    /// <summary>Slot number, 1..4.</summary>
    public byte Slot { get; set; }

    public MafiaPlayerInfoDto PlayerInfo { get; set; }

    public decimal? TotalPoints { get; set; }

    public List<FantasyLeagueUserTeamMemberArtifactDto> Artifacts { get; set; } = new();

    public List<FantasyLeagueLogRecordDto>? LogRecords { get; set; }
}
