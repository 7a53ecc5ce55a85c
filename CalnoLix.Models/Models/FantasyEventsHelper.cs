namespace CalnoLix.Models;

public static class FantasyEventsHelper
{
    /// <summary>
    /// The Russian word for "points" agreeing with the number: 1 очко, 2 очка, 5 очков, 11 очков,
    /// 21 очко. A fractional number takes the genitive singular (2.5 очка).
    /// </summary>
    public static string PluralizePointsWord(decimal points)
    {
        var abs = Math.Abs(points);
        if (abs != decimal.Truncate(abs))
        {
            return "очка";
        }

        var lastTwo = (int)(abs % 100);
        if (lastTwo is >= 11 and <= 14)
        {
            return "очков";
        }

        return (lastTwo % 10) switch
        {
            1 => "очко",
            2 or 3 or 4 => "очка",
            _ => "очков"
        };
    }
}
