namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// A tournament promo, built by the server in the background. IsPending is null when building has
/// just started, true while it runs and false when the promo is complete.
/// </summary>
public class MafiaTournamentPromoDto
{
    public string TournamentName { get; set; } = string.Empty;
    public bool? IsPending { get; set; }
    public int TotalParticipants { get; set; }

    /// <summary>
    /// Statistics of the participants processed so far (up to TotalParticipants).
    /// </summary>
    public List<IndividualPlayerStatisticsDto> ParticipantsStatistics { get; set; } = new();
}
