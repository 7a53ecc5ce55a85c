/*
 * Holds favorite players as player infos, initially an empty list.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectFavoritePlayersQueryResult
{
    public List<MafiaPlayerInfoDto> FavoritePlayers { get; set; } = new();
}
