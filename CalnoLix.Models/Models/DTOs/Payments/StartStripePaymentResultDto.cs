/*
 * Carries the address of the Stripe checkout page for a started payment.
 */
namespace CalnoLix.Models.DTOs.Payments;

public class StartStripePaymentResultDto
{
    public string? CheckoutUrl { get; set; }
}
