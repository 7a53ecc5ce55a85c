namespace CalnoLix.Models.Queries.Elo;

public class GetPlayerEloHistoryQuery : IQuery
{
}
