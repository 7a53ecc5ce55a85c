namespace CalnoLix.Models.DTOs.PaidRequests;

public enum PaymentType
{
}
