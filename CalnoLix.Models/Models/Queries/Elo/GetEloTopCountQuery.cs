namespace CalnoLix.Models.Queries.Elo;

public class GetEloTopCountQuery : IQuery
{
}
