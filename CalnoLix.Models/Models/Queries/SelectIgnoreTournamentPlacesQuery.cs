namespace CalnoLix.Models.Queries;

public class SelectIgnoreTournamentPlacesQuery : IQuery
{
}
