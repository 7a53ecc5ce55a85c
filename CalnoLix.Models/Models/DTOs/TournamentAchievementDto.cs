using System.Globalization;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// An achievement a player earned at a tournament, with the measured value.
/// </summary>
public class TournamentAchievementDto
{
    public MafiaTournamentDto? Tournament { get; set; }

    public MafiaPlayerInfoDto? PlayerInfo { get; set; }

    public TournamentAchievementMetric Metric { get; set; }

    public double? MetricValue { get; set; }

    /// <summary>
    /// The player's place row at the tournament (place and number of players).
    /// </summary>
    public EloRatingByTournamentDto? TournamentPlace { get; set; }

    /// <summary>
    /// The value without decimals when it is whole (within <paramref name="epsilon"/>), else with
    /// two: 12 gives "12", 3.456 gives "3.46". Null when there is no value.
    /// </summary>
    public string? MetricValueToSmartString(double epsilon = 0.01)
    {
        if (MetricValue is not { } value)
        {
            return null;
        }

        var rounded = Math.Round(value);
        return Math.Abs(value - rounded) < epsilon
            ? rounded.ToString("F0", CultureInfo.InvariantCulture)
            : value.ToString("F2", CultureInfo.InvariantCulture);
    }
}
