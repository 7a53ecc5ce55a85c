namespace CalnoLix.Models.DTOs.PaidRequests;

public enum PaidRequestStatus
{
    New = 0,
    NotPaid = 1,
    Pending = 2,
    InProgress = 3,
    Completed = 4,
    Failed = 5
}
