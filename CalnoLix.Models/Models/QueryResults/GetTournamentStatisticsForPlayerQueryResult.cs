namespace CalnoLix.Models.QueryResults;

public class GetTournamentStatisticsForPlayerQueryResult
{
}
