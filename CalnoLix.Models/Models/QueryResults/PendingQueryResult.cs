namespace CalnoLix.Models.QueryResults;

/// <summary>
/// Result of a pending query: the status tells whether the object is ready.
/// </summary>
public class PendingQueryResult
{
    public enum PendingObjectStatus
    {
        Pending,
        InProgress,
        Success,
        Completed = Success,
        NotOutdated,
        Invalidated,
        Failed,
        PremiumRequired,
        LimitReached
    }

    public PendingObjectStatus ObjectStatus { get; set; }
}
