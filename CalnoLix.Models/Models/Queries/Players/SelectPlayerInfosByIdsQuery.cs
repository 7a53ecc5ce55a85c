namespace CalnoLix.Models.Queries.Players;

/// <summary>
/// Player accounts looked up by player id, or by the id on an organisation's site
/// (PlayerIdsInOrg, resolved within PreferOrganizationInfo).
/// </summary>
public class SelectPlayerInfosByIdsQuery : IQuery
{
    public SelectPlayerInfosByIdsQuery()
    {
    }

    public SelectPlayerInfosByIdsQuery(int[] playerIds)
    {
        PlayerIds = playerIds;
    }

    public int[] PlayerIds { get; set; } = [];
    public int[]? PlayerIdsInOrg { get; set; }

    /// <summary>
    /// When set, the account of this organisation is returned instead of the main one.
    /// </summary>
    public MafiaOrganizations? PreferOrganizationInfo { get; set; }
}
