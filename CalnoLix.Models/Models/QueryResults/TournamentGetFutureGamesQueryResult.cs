/*
 * Holds a tournament's future games, starting as an empty list.
 */
namespace CalnoLix.Models.QueryResults;

public class TournamentGetFutureGamesQueryResult
{
    public List<FutureGameDto> Games { get; set; } = new();
}
