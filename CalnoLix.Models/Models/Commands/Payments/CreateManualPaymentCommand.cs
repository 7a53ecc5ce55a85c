using CalnoLix.Models.DTOs.PaidRequests;

namespace CalnoLix.Models.Commands.Payments;

/// <summary>
/// Records a purchase the user paid by manual transfer (<see cref="PaymentType"/>), for the admins
/// to confirm. Carries the same kind and payload as the card payments.
/// </summary>
public class CreateManualPaymentCommand : ICommand
{
    public string Kind { get; set; } = string.Empty;

    public string UserEmail { get; set; } = string.Empty;

    public string? UserUid { get; set; }

    public string PayloadJson { get; set; } = string.Empty;

    public PaymentType PaymentType { get; set; }

    /// <summary>The sum transferred, in euros.</summary>
    public decimal Amount { get; set; }
}
