namespace CalnoLix.Models.QueryResults;

public class SelectIgnoreTournamentPlacesQueryResult
{
}
