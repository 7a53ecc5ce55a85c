namespace CalnoLix.Models.Queries.Elo;

public class GetPlayerMainEloRatingsQuery : IQuery
{
}
