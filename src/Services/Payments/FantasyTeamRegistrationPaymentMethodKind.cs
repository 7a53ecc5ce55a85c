namespace CalnoLix.WebUI.Services.Payments;

/// <summary>
/// Supported team registration/purchase payment methods for Fantasy.
/// </summary>
public enum FantasyTeamRegistrationPaymentMethodKind
{
    /// <summary>Stripe Checkout flow.</summary>
    Stripe = 1,

    /// <summary>One manual money request where any supported currency/account may be used.</summary>
    ManualAll = 2,

    /// <summary>One manual USDT-only money request over TRC20.</summary>
    ManualUsdt = 3,

    /// <summary>WayForPay payment in UAH.</summary>
    WayForPay = 4
}
