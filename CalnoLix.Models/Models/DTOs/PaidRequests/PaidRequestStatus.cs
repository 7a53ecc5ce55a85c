namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// The request list knows four states; a new request (New) and an unpaid one (NotPaid) are pending.
/// </summary>
public enum PaidRequestStatus
{
    Pending = 0,
    New = Pending,
    NotPaid = Pending,
    InProgress = 1,
    Completed = 2,
    Failed = 3
}
