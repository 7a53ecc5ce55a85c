namespace CalnoLix.Models.QueryResults;

public class SelectFavoritePlayersQueryResult
{
}
