namespace CalnoLix.Models.QueryResults;

/// <summary>
/// Unique players in the latest period of a fixed length and in the three periods before it.
/// </summary>
public class UniquePlayersByPeriod
{
    public int RecentPeriod { get; set; }
    public int PreviousPeriod { get; set; }
    public int TwoPeriodsAgo { get; set; }
    public int ThreePeriodsAgo { get; set; }
}
