namespace CalnoLix.Models.Commands.Payments;

/// <summary>
/// Opens a Stripe checkout session for a purchase of the given kind (e.g.
/// "league.team_registration"); <see cref="PayloadJson"/> carries what the purchase is for.
/// </summary>
public class StartStripePaymentCommand : ICommand
{
    public string Kind { get; set; } = string.Empty;

    public string UserEmail { get; set; } = string.Empty;

    public string? UserUid { get; set; }

    public string? PayloadJson { get; set; }

    /// <summary>The price in cents when the caller sets it; otherwise the server prices the kind.</summary>
    public int? AmountCents { get; set; }

    public string? Currency { get; set; }

    public string? Title { get; set; }

    /// <summary>Where Stripe returns after payment; may hold Stripe's {CHECKOUT_SESSION_ID} placeholder.</summary>
    public string SuccessUrl { get; set; } = string.Empty;

    public string CancelUrl { get; set; } = string.Empty;
}
