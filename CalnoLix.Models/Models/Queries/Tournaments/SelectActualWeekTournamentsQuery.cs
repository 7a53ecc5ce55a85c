namespace CalnoLix.Models.Queries.Tournaments;

public class SelectActualWeekTournamentsQuery : IQuery
{
}
