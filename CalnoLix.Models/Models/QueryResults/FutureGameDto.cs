using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// One game of a tournament that has not been played yet, with the players seated at it.
/// </summary>
public class FutureGameDto
{
    public List<MafiaPlayerInfoDto> Players { get; set; } = new();
}
