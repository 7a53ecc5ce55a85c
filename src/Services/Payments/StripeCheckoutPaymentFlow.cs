/*
 * Starts a Stripe Checkout session from the browser and sends the user to it. TryStartAsync checks
 * the request, turns the return and cancel addresses into absolute URLs and wraps the return
 * address in the app's /payments/stripe/return page. It then asks the command handler for a
 * checkout URL and does a full page load to it. Every failure is shown as an error snackbar and
 * reported as false rather than thrown.
 */
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.DTOs.Payments;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace CalnoLix.WebUI.Services.Payments;

public class StripeCheckoutPaymentFlow(
    IBrowserCommandHandler<StartStripePaymentCommand, StartStripePaymentResultDto> startStripePaymentCommandHandler,
    NavigationManager navigationManager,
    ISnackbar snackbar) : IStripeCheckoutPaymentFlow
{
    public async Task<bool> TryStartAsync(StripeCheckoutPaymentStartRequest request)
    {
        // The three required fields are checked in this order, and the first blank one stops the
        // call before any request is made.
        if (string.IsNullOrWhiteSpace(request.Kind))
        {
            snackbar.Add("Не указан вид оплаты.", Severity.Error);
            return false;
        }
        if (string.IsNullOrWhiteSpace(request.UserEmail))
        {
            snackbar.Add("Ошибка: пользователь не авторизован.", Severity.Error);
            return false;
        }
        if (string.IsNullOrWhiteSpace(request.PayloadJson))
        {
            snackbar.Add("Не указан payload для оплаты.", Severity.Error);
            return false;
        }

        var returnUrlResolved = ResolveAbsoluteUrlOrCurrentPage(request.ReturnUrl);
        var cancelUrlResolved = ResolveCancelUrl(returnUrlResolved, request.CancelUrl, request.CancelQueryKey, request.CancelQueryValue);

        var stripeReturnUrl =
            navigationManager.BaseUri.TrimEnd('/') +
            "/payments/stripe/return?returnUrl=" + Uri.EscapeDataString(returnUrlResolved) +
            "&session_id={CHECKOUT_SESSION_ID}";

        StartStripePaymentResultDto result;
        try
        {
            result = await startStripePaymentCommandHandler.Handle(new StartStripePaymentCommand
            {
                Kind = request.Kind,
                UserEmail = request.UserEmail,
                UserUid = request.UserUid,
                PayloadJson = request.PayloadJson,
                SuccessUrl = stripeReturnUrl,
                CancelUrl = cancelUrlResolved
            });
        }
        catch (Exception ex)
        {
            snackbar.Add("Не удалось открыть оплату: " + ex.Message, Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(result?.CheckoutUrl))
        {
            snackbar.Add("Не удалось создать ссылку на оплату.", Severity.Error);
            return false;
        }

        // forceLoad makes the browser leave the Blazor app and load the checkout page.
        navigationManager.NavigateTo(result.CheckoutUrl, forceLoad: true);
        return true;
    }

    /// <summary>
    /// Falls back to the current page when the URL is blank or cannot be parsed. Relative paths are
    /// resolved against the app base URI.
    /// </summary>
    private string ResolveAbsoluteUrlOrCurrentPage(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return navigationManager.ToAbsoluteUri(navigationManager.Uri).ToString();

        if (Uri.TryCreate(url, UriKind.Absolute, out var absUri))
            return absUri.ToString();

        if (Uri.TryCreate(new Uri(navigationManager.BaseUri), url, out var relUri))
            return relUri.ToString();

        return navigationManager.ToAbsoluteUri(navigationManager.Uri).ToString();
    }

    private string ResolveCancelUrl(string returnUrlResolved, string? cancelUrlOverride, string? cancelQueryKey, string? cancelQueryValue)
    {
        if (!string.IsNullOrWhiteSpace(cancelUrlOverride))
            return ResolveAbsoluteUrlOrCurrentPage(cancelUrlOverride);

        var key = string.IsNullOrWhiteSpace(cancelQueryKey) ? "payment" : cancelQueryKey!;
        var value = string.IsNullOrWhiteSpace(cancelQueryValue) ? "cancel" : cancelQueryValue!;

        return QueryHelpers.AddQueryString(returnUrlResolved, key, value);
    }
}
