namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueApprovedAdvisorsQuery : IQuery
{
}
