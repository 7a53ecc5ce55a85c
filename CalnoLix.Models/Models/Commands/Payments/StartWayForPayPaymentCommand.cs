namespace CalnoLix.Models.Commands.Payments;

/// <summary>
/// Creates a WayForPay payment for a purchase of the given kind; the answer holds the form the
/// browser posts to WayForPay.
/// </summary>
public class StartWayForPayPaymentCommand : ICommand
{
    public string Kind { get; set; } = string.Empty;

    public string UserEmail { get; set; } = string.Empty;

    public string? UserUid { get; set; }

    public string PayloadJson { get; set; } = string.Empty;

    public string SuccessUrl { get; set; } = string.Empty;

    public string CancelUrl { get; set; } = string.Empty;
}
