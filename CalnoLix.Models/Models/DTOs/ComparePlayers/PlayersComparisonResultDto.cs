namespace CalnoLix.Models.DTOs.ComparePlayers;

public class PlayersComparisonResultDto
{
}
