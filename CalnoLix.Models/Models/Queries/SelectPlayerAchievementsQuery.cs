namespace CalnoLix.Models.Queries;

public class SelectPlayerAchievementsQuery : IQuery
{
}
