using CalnoLix.Models.Commands;

namespace CalnoLix.WebUI.Services.Payments;

/// <summary>
/// Starts a generic Stripe Checkout Session.
/// </summary>
public interface IStripeCheckoutPaymentFlow
{
    /// <summary>
    /// All inputs travel in one request object. The bool result reports whether the session
    /// started.
    /// </summary>
    Task<bool> TryStartAsync(StripeCheckoutPaymentStartRequest request);
}
