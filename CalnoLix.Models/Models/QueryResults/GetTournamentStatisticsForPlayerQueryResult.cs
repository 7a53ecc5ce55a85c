/*
 * Holds a player's per-tournament statistics rows, typed by a DAL result model.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;

namespace CalnoLix.Models.QueryResults;

public class GetTournamentStatisticsForPlayerQueryResult
{
    public List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; } = new();
}
