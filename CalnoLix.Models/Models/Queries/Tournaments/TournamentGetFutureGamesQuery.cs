namespace CalnoLix.Models.Queries.Tournaments;

public class TournamentGetFutureGamesQuery : IQuery
{
}
