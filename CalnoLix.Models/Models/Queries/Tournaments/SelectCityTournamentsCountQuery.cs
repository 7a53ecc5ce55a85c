namespace CalnoLix.Models.Queries.Tournaments;

public class SelectCityTournamentsCountQuery : IQuery
{
}
