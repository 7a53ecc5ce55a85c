using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// The best and worst partners of a player, limited to <see cref="TopCount"/> each.
/// </summary>
public class GetPlayerPairsOverviewQuery : IQuery
{
    public int MainPlayerId { get; set; }

    public int TopCount { get; set; }

    /// <summary>
    /// true: online games only; false: offline only; null: both.
    /// </summary>
    public bool? Online { get; set; }

    public MafiaOrganizations[] Organizations { get; set; } = [];

    public DateTime? From { get; set; }

    public DateTime? To { get; set; }

    public GamesStatus[] GamesStatuses { get; set; } = [];
}
