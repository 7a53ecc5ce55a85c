namespace CalnoLix.Models.Queries.Players;

public class SelectPlayerInfosByIdsQuery : IQuery
{
}
