using CalnoLix.Models.Queries;

namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// Filter for a player's statistics page. Null values mean "no restriction".
/// </summary>
public class GetPlayerStatisticsFilter : IQuery
{
    public int PlayerId { get; set; }
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    public DateTime? DateFromFilter { get; set; }
    public DateTime? DateToFilter { get; set; }
    public bool? Online { get; set; }
    public GamesStatus[]? GamesStatusFilter { get; set; }

    /// <summary>
    /// Pairs with fewer games together than this are left out of the top lists.
    /// </summary>
    public int? MinGamesPlayed { get; set; }

    public bool WithBestGameByRole { get; set; }
}
