/*
 * Holds the Elo rating rows of tournament participants, initially an empty list.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectTournamentParticipantsEloQueryResult
{
    public List<EloRatingByTournamentDto> EloRatings { get; set; } = new();
}
