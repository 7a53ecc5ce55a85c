namespace CalnoLix.WebUI.Services.Payments;

/// <summary>
/// Payment mode used by Fantasy UI when choosing the available team registration/purchase payment methods.
/// </summary>
public enum FantasyTeamRegistrationPaymentMode
{
    /// <summary>Stripe only.</summary>
    StripeOnly = 1,

    /// <summary>Stripe and one manual all-supported-payment-method request.</summary>
    StripeAndManualAll = 2,

    /// <summary>Stripe and one manual USDT TRC20 request.</summary>
    StripeAndManualUsdt = 3,

    /// <summary>Manual all-supported-payment-method request only.</summary>
    ManualAllOnly = 4,

    /// <summary>WayForPay UAH and manual USDT TRC20 request.</summary>
    WayForPayAndManualUsdt = 5
}
