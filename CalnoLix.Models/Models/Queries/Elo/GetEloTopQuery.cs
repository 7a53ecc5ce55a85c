namespace CalnoLix.Models.Queries.Elo;

public class GetEloTopQuery : IQuery
{
}
