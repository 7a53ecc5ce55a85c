namespace CalnoLix.Models.Queries.ComparePlayers;

public class ComparePlayersQuery : IQuery
{
}
