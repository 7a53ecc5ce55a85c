namespace CalnoLix.Models.Queries.Fantasy;

/// <summary>A team of a league, found by its id or else by its owner's e-mail.</summary>
public class SelectLeagueUserTeamQuery : IQuery
{
    public SelectLeagueUserTeamQuery()
    {
    }

    public SelectLeagueUserTeamQuery(int leagueId, string userEmail)
    {
        LeagueId = leagueId;
        UserEmail = userEmail;
    }

    public int LeagueId { get; set; }

    public int? TeamId { get; set; }

    public string? UserEmail { get; set; }
}
