namespace CalnoLix.Models.QueryResults;

/// <summary>
/// How the game's community is doing: unique players per period, tournaments per year and how
/// many newcomers keep playing.
/// </summary>
public class GetMafiaHealthQueryResult
{
    /// <summary>
    /// Players who started in one year: how many started and how many of them were still active
    /// in later years.
    /// </summary>
    public class RetentionRecord
    {
        public int InitialNumber { get; set; }
        public int ActiveTwoYearsAgo { get; set; }
        public int ActiveYearAgo { get; set; }
        public int ActiveNow { get; set; }
    }

    public UniquePlayersByPeriod UniquePlayer6MonthsInterval { get; set; } = new();
    public UniquePlayersByPeriod UniquePlayer12MonthsInterval { get; set; } = new();

    public TournamentsCountByYear TotalTournamentsCount { get; set; } = new();

    /// <summary>
    /// Tournaments with 30 or more players.
    /// </summary>
    public TournamentsCountByYear BigTournamentsCount { get; set; } = new();

    public RetentionRecord? NewPlayersStarted3YearsAgo { get; set; }
    public RetentionRecord? NewPlayersStarted2YearsAgo { get; set; }
    public RetentionRecord? NewPlayersStarted1YearAgo { get; set; }
    public int NewPlayersStartedLastYear { get; set; }
}
