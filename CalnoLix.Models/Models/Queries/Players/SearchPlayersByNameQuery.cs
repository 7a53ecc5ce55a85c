namespace CalnoLix.Models.Queries.Players;

public class SearchPlayersByNameQuery : IQuery
{
}
