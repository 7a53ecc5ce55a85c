namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueApprovedPlayersQuery : IQuery
{
}
