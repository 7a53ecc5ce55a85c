namespace CalnoLix.Models.DTOs.ComparePlayers;

public class SmallPlayersComparisonResultDto
{
}
