namespace CalnoLix.Models.Commands.Payments;

/// <summary>
/// Confirms a finished Stripe checkout and fulfils the purchase.
/// </summary>
public class FinalizeStripePaymentCommand : ICommand
{
    public string StripeCheckoutSessionId { get; set; } = string.Empty;

    public string UserEmail { get; set; } = string.Empty;
}
