namespace CalnoLix.Models.DTOs.TournamentSummary;

public class ParticipantEloDto
{
    public MafiaPlayerInfoDto? PlayerInfo { get; set; }

    /// <summary>Rating before the tournament; null for a player with no rating yet.</summary>
    public decimal? CurrentElo { get; set; }
}
