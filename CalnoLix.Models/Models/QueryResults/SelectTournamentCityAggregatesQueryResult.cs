/*
 * Holds per-city tournament aggregates, starting as an empty list.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectTournamentCityAggregatesQueryResult
{
    public List<TournamentCityAggregateDto> Aggregates { get; set; } = new();
}
