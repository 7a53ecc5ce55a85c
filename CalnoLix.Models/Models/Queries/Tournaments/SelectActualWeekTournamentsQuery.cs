namespace CalnoLix.Models.Queries.Tournaments;

/// <summary>
/// Tournaments taking place between DateFrom and DateTo (whole days), with up-to-date details.
/// Only the current week and the next one are supported; the current week starts today.
/// </summary>
public class SelectActualWeekTournamentsQuery : IQuery
{
    private const int DaysInWeek = 7;

    /// <summary>
    /// Weeks relative to the current one that the query can be asked for.
    /// </summary>
    public static readonly IReadOnlyList<int> SupportedWeekOffsets = [0, 1];

    public SelectActualWeekTournamentsQuery()
    {
    }

    public SelectActualWeekTournamentsQuery(DateTime dateFrom, DateTime dateTo, bool onlyTournamentsWithCoords = false)
    {
        DateFrom = dateFrom.Date;
        DateTo = dateTo.Date;
        OnlyTournamentsWithCoords = onlyTournamentsWithCoords;
    }

    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }

    /// <summary>
    /// Leaves out tournaments without map coordinates.
    /// </summary>
    public bool OnlyTournamentsWithCoords { get; set; }

    /// <summary>
    /// The current week runs from today (local time), which the week calendar marks as today.
    /// </summary>
    public static DateTime GetCurrentWeekStartDate() => DateTime.Today;

    public static DateTime GetMinSupportedWeekStartDate()
        => GetCurrentWeekStartDate().AddDays(DaysInWeek * SupportedWeekOffsets.Min());

    public static DateTime GetMaxSupportedWeekStartDate()
        => GetCurrentWeekStartDate().AddDays(DaysInWeek * SupportedWeekOffsets.Max());

    /// <summary>
    /// The week weekOffset weeks from the current one, Monday to Sunday.
    /// </summary>
    public static SelectActualWeekTournamentsQuery CreateForRelativeWeek(int weekOffset, bool onlyTournamentsWithCoords)
    {
        var weekStart = GetCurrentWeekStartDate().AddDays(DaysInWeek * weekOffset);
        return new SelectActualWeekTournamentsQuery(weekStart, weekStart.AddDays(DaysInWeek - 1), onlyTournamentsWithCoords);
    }
}
