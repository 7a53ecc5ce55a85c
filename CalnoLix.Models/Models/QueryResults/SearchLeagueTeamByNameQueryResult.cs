namespace CalnoLix.Models.QueryResults;

/// <summary>Both values are null when no team matched.</summary>
public class SearchLeagueTeamByNameQueryResult
{
    /// <summary>1-based page holding the team.</summary>
    public int? TeamPage { get; set; }

    /// <summary>1-based rank of the team in the league.</summary>
    public int? TeamRank { get; set; }
}
