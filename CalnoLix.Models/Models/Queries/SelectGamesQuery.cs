namespace CalnoLix.Models.Queries;

/// <summary>
/// A page of games matching the filter: skips Offset games and takes Count (-1 for both means all
/// games). Null filters mean no restriction.
/// </summary>
public class SelectGamesQuery : IQuery
{
    /// <summary>
    /// Sort keys, applied in the order given.
    /// </summary>
    public enum SortingFieldsEnum
    {
        Tableers,
        Frags,
        AvgElo,
        RoundNumberDesc,
        GameNumberAsc
    }

    public int? TournamentId { get; set; }
    public int? GameVideoId { get; set; }
    public MafiaOrganizations[]? Organizations { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public bool? OnlineFilter { get; set; }
    public bool? WithVideo { get; set; }
    public bool? InterestingGame { get; set; }
    public int? RefereeFilter { get; set; }

    /// <summary>
    /// True keeps only the games the signed-in user rated, false leaves them out.
    /// </summary>
    public bool? Viewed { get; set; }

    /// <summary>
    /// Minimum game rating (stars).
    /// </summary>
    public byte? RatingFilter { get; set; }

    public PlayerFilterDto[]? PlayersFilter { get; set; }

    /// <summary>
    /// Also returns the players of each game.
    /// </summary>
    public bool WithParticipants { get; set; }

    public SortingFieldsEnum[]? SortingFields { get; set; }
    public int Offset { get; set; }
    public int Count { get; set; }
}
