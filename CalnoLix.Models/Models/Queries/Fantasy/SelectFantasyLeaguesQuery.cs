namespace CalnoLix.Models.Queries.Fantasy;

public class SelectFantasyLeaguesQuery : IQuery
{
}
