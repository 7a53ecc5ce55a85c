/*
 * Contract for asynchronously starting a payment from a request, yielding a boolean result.
 */
namespace CalnoLix.WebUI.Services.Payments;

public interface IWayForPayPaymentFlow
{
    Task<bool> TryStartAsync(WayForPayPaymentStartRequest request);
}
