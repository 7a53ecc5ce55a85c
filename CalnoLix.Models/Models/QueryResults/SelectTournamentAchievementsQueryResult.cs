namespace CalnoLix.Models.QueryResults;

public class SelectTournamentAchievementsQueryResult
{
}
