namespace CalnoLix.Models.Queries;

public class SelectGamesQuery : IQuery
{
}
