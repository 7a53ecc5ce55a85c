namespace CalnoLix.Models.QueryResults;

public class SelectGamesQueryResult
{
}
