namespace CalnoLix.Models.Queries.Tournaments;

public class SelectTournamentAchievementsQuery : IQuery
{
}
