namespace CalnoLix.Models.Queries.Fantasy;

public class GetLeagueQuery : IQuery
{
}
