namespace CalnoLix.Models.DTOs.Payments;

/// <summary>
/// What the payment bought and how far it got; the return pages pass these on in the URL.
/// </summary>
public class FinalizeWayForPayPaymentResultDto
{
    public string? Kind { get; set; }

    public string? Status { get; set; }

    /// <summary>The id of what the purchase created, e.g. the registered team.</summary>
    public string? FulfillmentReference { get; set; }
}
