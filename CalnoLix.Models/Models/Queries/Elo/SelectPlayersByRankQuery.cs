namespace CalnoLix.Models.Queries.Elo;

public class SelectPlayersByRankQuery : IQuery
{
}
