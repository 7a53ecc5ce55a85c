/*
 * Bundles a tournament id and rating type with optional player, region and role filters, set
 * either through the constructor or the properties.
 */
using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// The Elo rows of a tournament's participants. Null lists and region mean no restriction.
/// </summary>
public class SelectTournamentParticipantsEloQuery : IQuery
{
    /// <summary>
    /// Leaves the three filters null, so the query starts unrestricted until properties are set.
    /// </summary>
    public SelectTournamentParticipantsEloQuery()
    {
    }

    public SelectTournamentParticipantsEloQuery(
        int TournamentId,
        MafiaEloType EloType,
        int[]? PlayerIds = null,
        Regions? Region = null,
        int[]? RoleIds = null)
    {
        // Parameters share the property names, so this. is required; without it each line would
        // assign a parameter to itself and leave the property unset.
        this.TournamentId = TournamentId;
        this.EloType = EloType;
        this.PlayerIds = PlayerIds;
        this.Region = Region;
        this.RoleIds = RoleIds;
    }

    public int TournamentId { get; set; }
    public MafiaEloType EloType { get; set; }
    public int[]? PlayerIds { get; set; }
    public Regions? Region { get; set; }
    public int[]? RoleIds { get; set; }
}
