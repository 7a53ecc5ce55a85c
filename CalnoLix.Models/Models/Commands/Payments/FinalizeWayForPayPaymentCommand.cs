namespace CalnoLix.Models.Commands.Payments;

/// <summary>
/// Confirms a WayForPay payment by its order reference and fulfils the purchase.
/// </summary>
public class FinalizeWayForPayPaymentCommand : ICommand
{
    public string OrderReference { get; set; } = string.Empty;

    public string UserEmail { get; set; } = string.Empty;
}
