namespace CalnoLix.Models.Queries.Elo;

public class SelectLeagueApprovedArtifactsQuery : IQuery
{
}
