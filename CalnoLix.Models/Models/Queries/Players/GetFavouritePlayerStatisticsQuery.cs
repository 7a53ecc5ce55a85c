namespace CalnoLix.Models.Queries.Players;

public class GetFavouritePlayerStatisticsQuery : IQuery
{
}
