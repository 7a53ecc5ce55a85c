/*
 * Holds the player infos found for a set of ids, empty by default.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectPlayerInfosByIdsQueryResult
{
    public List<MafiaPlayerInfoDto> PlayerInfos { get; set; } = new();
}
