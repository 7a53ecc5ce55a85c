namespace CalnoLix.Models.Queries.Tournaments;

public class SelectTournamentCityAggregatesQuery : IQuery
{
}
