namespace CalnoLix.Models.Queries.Elo;

public class GetPlayerRankInEloQuery : IQuery
{
}
