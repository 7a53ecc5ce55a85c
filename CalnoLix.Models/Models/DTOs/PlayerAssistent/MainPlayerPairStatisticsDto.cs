namespace CalnoLix.Models.DTOs.PlayerAssistent;

public class MainPlayerPairStatisticsDto
{
}
