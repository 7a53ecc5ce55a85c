namespace CalnoLix.Models.DTOs.Payments;

/// <summary>
/// The WayForPay form to post from the browser: its action URL and fields, and the order reference
/// that later finalizes the payment.
/// </summary>
public class StartWayForPayPaymentResultDto
{
    public string? PaymentUrl { get; set; }

    public Dictionary<string, string> FormFields { get; set; } = new();

    public string? OrderReference { get; set; }
}
