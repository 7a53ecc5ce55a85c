namespace CalnoLix.Models.Queries.Tournaments;

public class SelectCityTournamentsQuery : IQuery
{
}
