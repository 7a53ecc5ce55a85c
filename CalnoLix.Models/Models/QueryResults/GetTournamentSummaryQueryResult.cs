/*
 * Wraps one tournament summary, which starts as an empty summary object.
 */
using CalnoLix.Models.DTOs.TournamentSummary;

namespace CalnoLix.Models.QueryResults;

public class GetTournamentSummaryQueryResult
{
    public TournamentSummaryDto Summary { get; set; } = new();
}
