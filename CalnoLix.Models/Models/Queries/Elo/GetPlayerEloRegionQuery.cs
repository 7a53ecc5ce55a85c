namespace CalnoLix.Models.Queries.Elo;

public class GetPlayerEloRegionQuery : IQuery
{
}
