namespace CalnoLix.Utils;

public static class DateTimeExtensions
{
    /// <summary>Midnight of the first day of the date's month, keeping its Kind.</summary>
    public static DateTime StartOfMonth(this DateTime date) =>
        new(date.Year, date.Month, 1, 0, 0, 0, date.Kind);

    /// <summary>The last moment (23:59:59.9999999) of the last day of the date's month.</summary>
    public static DateTime EndOfMonth(this DateTime date) =>
        date.StartOfMonth().AddMonths(1).AddTicks(-1);
}
