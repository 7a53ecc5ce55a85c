namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// One coming game: its round (game number), table, referee when known and the players in seat
/// order.
/// </summary>
public class MafiaTournamentPromoGameDto
{
    public int GameNumber { get; set; }
    public int TableNumber { get; set; }
    public MafiaPlayerInfoDto? Referee { get; set; }
    public List<MafiaPlayerInfoDto> Players { get; set; } = new();
}
