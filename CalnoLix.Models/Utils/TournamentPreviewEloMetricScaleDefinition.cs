namespace CalnoLix.Utils;

/// <summary>
/// Percentiles of a tournament Elo metric over past tournaments with MinParticipants to
/// MaxParticipants rated players.
/// </summary>
public class TournamentPreviewEloMetricScaleDefinition
{
    /// <summary>Size group as shown to the user, e.g. "20–40".</summary>
    public string GroupName { get; set; } = string.Empty;

    public int MinParticipants { get; set; }

    public int MaxParticipants { get; set; }

    public double P25 { get; set; }

    public double P50 { get; set; }

    public double P75 { get; set; }

    public double P90 { get; set; }
}
