namespace CalnoLix.Models.Queries.Fantasy;

public class SelectLeagueUserTeamQuery : IQuery
{
}
