namespace CalnoLix.Models.Queries.Players;

public class SelectFavoritePlayersQuery : IQuery
{
}
