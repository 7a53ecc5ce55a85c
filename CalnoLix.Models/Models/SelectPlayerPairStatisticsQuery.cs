using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;

namespace CalnoLix.Models;

/// <summary>
/// The top partners or opponents of a player: pairs of the player (in one of
/// <see cref="Player1Roles"/>) and another player (in one of <see cref="Player2Roles"/>),
/// ranked by games played together. Empty role lists and null flags mean "any".
/// </summary>
public class SelectPlayerPairStatisticsQuery : IQuery
{
    public int PlayerId { get; set; }
    public MafiaRolesEnum[] Player1Roles { get; set; } = [];
    public MafiaRolesEnum[] Player2Roles { get; set; } = [];

    /// <summary>Only games the player won (true) or lost (false).</summary>
    public bool? Win { get; set; }

    /// <summary>Only games where the two were on the same team (true) or on opposite teams (false).</summary>
    public bool? SameTeam { get; set; }

    /// <summary>How many pairs to return.</summary>
    public int Top { get; set; }

    /// <summary>Pairs with fewer games together are left out.</summary>
    public int? MinGamesPlayed { get; set; }

    public bool? Online { get; set; }
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    public DateTime? DateFromFilter { get; set; }
    public DateTime? DateToFilter { get; set; }
    public GamesStatus[]? GamesStatusFilter { get; set; }

    public static SelectPlayerPairStatisticsQuery Create(
        int playerId,
        MafiaRolesEnum[] player1Roles,
        MafiaRolesEnum[] player2Roles,
        bool? win,
        bool? sameTeam,
        int top,
        int? minGamesPlayed,
        bool? online,
        MafiaOrganizations[] organizationsFilter,
        DateTime? dateFromFilter,
        DateTime? dateToFilter,
        GamesStatus[]? gamesStatusFilter) => new()
    {
        PlayerId = playerId,
        Player1Roles = player1Roles,
        Player2Roles = player2Roles,
        Win = win,
        SameTeam = sameTeam,
        Top = top,
        MinGamesPlayed = minGamesPlayed,
        Online = online,
        OrganizationsFilter = organizationsFilter,
        DateFromFilter = dateFromFilter,
        DateToFilter = dateToFilter,
        GamesStatusFilter = gamesStatusFilter
    };
}
