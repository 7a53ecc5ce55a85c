/*
 * Bundles a player id with optional online, organisation, date and game-status filters for a
 * per-tournament results request. The full constructor stores each argument in the like-named
 * property without checks. The parameterless one leaves PlayerId at zero, OrganizationsFilter
 * empty and every nullable filter null.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.Queries;

/// <summary>
/// A player's results at each tournament that passes the filter. Null filters mean no
/// restriction.
/// </summary>
public class GetTournamentStatisticsForPlayerQuery : IQuery
{
    public GetTournamentStatisticsForPlayerQuery()
    {
    }

    public GetTournamentStatisticsForPlayerQuery(
        int playerId,
        bool? online,
        MafiaOrganizations[] organizationsFilter,
        DateTime? dateFromFilter,
        DateTime? dateToFilter,
        GamesStatus[]? gamesStatusFilter)
    {
        PlayerId = playerId;
        Online = online;
        OrganizationsFilter = organizationsFilter;
        DateFromFilter = dateFromFilter;
        DateToFilter = dateToFilter;
        GamesStatusFilter = gamesStatusFilter;
    }

    public int PlayerId { get; set; }
    public bool? Online { get; set; }
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    /// <summary>
    /// Both date filters are stored as given, time of day included, since nothing here trims them.
    /// </summary>
    public DateTime? DateFromFilter { get; set; }
    public DateTime? DateToFilter { get; set; }
    public GamesStatus[]? GamesStatusFilter { get; set; }
}
