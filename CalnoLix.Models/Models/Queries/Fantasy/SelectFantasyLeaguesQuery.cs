/*
 * A read request whose only setting, IncludeHidden, defaults to false.
 */
namespace CalnoLix.Models.Queries.Fantasy;

public class SelectFantasyLeaguesQuery : IQuery
{
    public bool IncludeHidden { get; set; }
}
