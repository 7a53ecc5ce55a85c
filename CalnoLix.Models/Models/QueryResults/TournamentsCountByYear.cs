namespace CalnoLix.Models.QueryResults;

/// <summary>
/// Tournaments held in the last year and in each of the two years before it.
/// </summary>
public class TournamentsCountByYear
{
    public int TournamentsPerYearLastYear { get; set; }
    public int TournamentsPerYear1YearAgo { get; set; }
    public int TournamentsPerYear2YearsAgo { get; set; }
}
