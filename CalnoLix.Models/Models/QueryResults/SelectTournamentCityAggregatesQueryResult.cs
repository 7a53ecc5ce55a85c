namespace CalnoLix.Models.QueryResults;

public class SelectTournamentCityAggregatesQueryResult
{
}
