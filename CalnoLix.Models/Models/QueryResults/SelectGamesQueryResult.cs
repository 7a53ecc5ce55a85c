/*
 * Holds the selected games as game DTOs, starting as an empty list.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectGamesQueryResult
{
    public List<MafiaGameDto> Games { get; set; } = new();
}
