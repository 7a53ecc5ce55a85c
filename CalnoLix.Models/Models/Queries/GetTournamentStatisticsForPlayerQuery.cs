namespace CalnoLix.Models.Queries;

public class GetTournamentStatisticsForPlayerQuery : IQuery
{
}
