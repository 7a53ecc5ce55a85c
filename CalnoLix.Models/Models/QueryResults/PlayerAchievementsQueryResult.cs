namespace CalnoLix.Models.QueryResults;

public class PlayerAchievementsQueryResult
{
}
