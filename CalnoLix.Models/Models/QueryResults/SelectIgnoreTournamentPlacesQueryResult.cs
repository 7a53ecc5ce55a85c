/*
 * Holds the ignore-tournament-place records, starting as an empty list.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectIgnoreTournamentPlacesQueryResult
{
    public List<IgnoreTournamentPlaceDto> Records { get; set; } = new();
}
