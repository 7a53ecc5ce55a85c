namespace CalnoLix.DAL.DboModels.DboCustomResults;

public class PlayerTournamentStatisticsDto
{
}
