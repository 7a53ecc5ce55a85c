namespace CalnoLix.Models.Queries;

/// <summary>
/// All tournament places that are excluded from players' statistics.
/// </summary>
public class SelectIgnoreTournamentPlacesQuery : IQuery
{
}
