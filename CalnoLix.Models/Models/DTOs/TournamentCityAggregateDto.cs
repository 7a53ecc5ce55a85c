namespace CalnoLix.Models.DTOs;

public class TournamentCityAggregateDto
{
}
