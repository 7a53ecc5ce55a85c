/*
 * Carries each participant's Elo row for a tournament preview.
 */
using CalnoLix.Models.DTOs.TournamentSummary;

namespace CalnoLix.Models.QueryResults;

public class GetTournamentPreviewAnalyticsQueryResult
{
    public List<ParticipantEloDto> Participants { get; set; } = new();
}
