/*
 * Carries the inputs for comparing two players: their ids and optional online, organization,
 * date-range and game-status filters. The parameterless constructor leaves zero ids, an empty
 * organization array and nulls. The other constructor copies each argument into its property
 * unchanged.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.Queries.ComparePlayers;

/// <summary>
/// Compares two players over the games that pass the filter. Null filters mean no restriction.
/// </summary>
public class ComparePlayersQuery : IQuery
{
    public ComparePlayersQuery()
    {
    }

    public ComparePlayersQuery(
        int playerId1,
        int playerId2,
        bool? online,
        MafiaOrganizations[] organizationsFilter,
        DateTime? dateFromFilter,
        DateTime? dateToFilter,
        GamesStatus[]? gamesStatusFilter)
    {
        PlayerId1 = playerId1;
        PlayerId2 = playerId2;
        Online = online;
        // The array reference is stored as given, so later changes the caller makes to it show
        // through.
        OrganizationsFilter = organizationsFilter;
        DateFromFilter = dateFromFilter;
        DateToFilter = dateToFilter;
        GamesStatusFilter = gamesStatusFilter;
    }

    public int PlayerId1 { get; set; }
    public int PlayerId2 { get; set; }
    public bool? Online { get; set; }
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    public DateTime? DateFromFilter { get; set; }
    public DateTime? DateToFilter { get; set; }
    public GamesStatus[]? GamesStatusFilter { get; set; }
}
