/*
 * Bundles a player id with organisation, date, online and game-status filters for an achievements
 * request. Unlike the two statistics queries, the constructor takes online before the status
 * filter, so arguments passed by position must follow this order. The gamesStatusFilter parameter
 * is optional and defaults to null, so a five-argument call sets no status restriction. Each
 * argument is stored unchanged in the property of the same name.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.Models.Queries;

/// <summary>
/// A player's tournament achievements (places, best-player titles) within the filter. Null filters
/// mean no restriction.
/// </summary>
public class SelectPlayerAchievementsQuery : IQuery
{
    public SelectPlayerAchievementsQuery()
    {
    }

    public SelectPlayerAchievementsQuery(
        int playerId,
        MafiaOrganizations[] organizationsFilter,
        DateTime? dateFromFilter,
        DateTime? dateToFilter,
        bool? online,
        GamesStatus[]? gamesStatusFilter = null)
    {
        PlayerId = playerId;
        OrganizationsFilter = organizationsFilter;
        DateFromFilter = dateFromFilter;
        DateToFilter = dateToFilter;
        Online = online;
        GamesStatusFilter = gamesStatusFilter;
    }

    public int PlayerId { get; set; }
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    public DateTime? DateFromFilter { get; set; }
    public DateTime? DateToFilter { get; set; }
    public bool? Online { get; set; }
    public GamesStatus[]? GamesStatusFilter { get; set; }
}
