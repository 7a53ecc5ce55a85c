using CalnoLix.Models.DTOs.TournamentSummary;

namespace CalnoLix.Models.QueryResults;

/// <summary>The closed standings, ordered by place.</summary>
public class TournamentGetClosedTableQueryResult : List<ClosedTableTournamentPlaceDto>
{
}
