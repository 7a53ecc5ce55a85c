/*
 * Handles the browser's return from a Stripe checkout by reading returnUrl and session_id from the
 * query string, checking them and the user's email, then sending a finalize command through the
 * injected handler. On success it does a full page load of the cleaned return URL with the payment
 * result added as query parameters. Any failed check or thrown exception instead stores error text
 * and clears the processing flag so the view can show it.
 */
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.DTOs.Payments;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

namespace CalnoLix.WebUI.Pages.Payments;

public partial class StripeReturnPage : BaseViewPage
{
    [Inject]
    private IBrowserCommandHandler<FinalizeStripePaymentCommand, FinalizeStripePaymentResultDto>
        FinalizeStripePaymentCommandHandler { get; set; } = null!;

    /// <summary>
    /// Starts true so the page shows progress until every exit path of ProcessAsync sets it false.
    /// </summary>
    private bool isProcessing = true;
    private string? errorText;
    private string safeReturnUrl = "/";

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await ProcessAsync();
    }

    private async Task ProcessAsync()
    {
        var query = QueryHelpers.ParseQuery(NavManager.ToAbsoluteUri(NavManager.Uri).Query);
        if (!query.TryGetValue("returnUrl", out var returnUrlValue))
        {
            errorText = "Не указан returnUrl.";
            isProcessing = false;
            return;
        }

        // This is resolved before the session checks, so NavigateBack still has a target when a
        // later check fails.
        safeReturnUrl = ResolveSafeReturnUrl(returnUrlValue.ToString());

        if (!query.TryGetValue("session_id", out var sessionIdValue))
        {
            errorText = "Stripe не вернул session_id.";
            isProcessing = false;
            return;
        }

        var sessionId = sessionIdValue.ToString();
        // Rejects a blank id or one still holding the literal placeholder text instead of a real
        // session id.
        if (string.IsNullOrWhiteSpace(sessionId) || sessionId.Contains("CHECKOUT_SESSION_ID", StringComparison.OrdinalIgnoreCase))
        {
            errorText = "Stripe не вернул корректный session_id. Попробуйте оплатить ещё раз.";
            isProcessing = false;
            return;
        }

        // Falls back to the inherited userEmail field when there is no CurrentUser or it has no
        // email.
        var userEmail = CurrentUser?.Email ?? this.userEmail;
        if (string.IsNullOrWhiteSpace(userEmail))
        {
            errorText = "Для подтверждения оплаты нужно войти в аккаунт.";
            isProcessing = false;
            return;
        }

        try
        {
            var result = await FinalizeStripePaymentCommandHandler.Handle(new FinalizeStripePaymentCommand
            {
                StripeCheckoutSessionId = sessionId,
                UserEmail = userEmail
            });

            // Entries whose value is null, for example when result is null, are left out of the
            // query string.
            var targetUrl = QueryHelpers.AddQueryString(safeReturnUrl, new Dictionary<string, string?>
            {
                ["payment"] = "success",
                ["paymentKind"] = result?.Kind,
                ["paymentStatus"] = result?.Status,
                ["fulfillmentReference"] = result?.FulfillmentReference
            });

            NavManager.NavigateTo(targetUrl, forceLoad: true);
        }
        catch (Exception ex)
        {
            errorText = "Не удалось подтвердить оплату: " + ex.Message;
        }
        finally
        {
            // Runs after both success and failure, so the flag never stays true once the command
            // finishes.
            isProcessing = false;
        }
    }

    private void NavigateBack()
    {
        if (string.IsNullOrWhiteSpace(safeReturnUrl))
        {
            NavManager.NavigateTo("/", forceLoad: false, replace: false);
            return;
        }

        NavManager.NavigateTo(safeReturnUrl, forceLoad: false, replace: false);
    }

    private string ResolveSafeReturnUrl(string returnUrl)
    {
        if (string.IsNullOrWhiteSpace(returnUrl))
        {
            return "/";
        }

        if (!returnUrl.StartsWith("/", StringComparison.Ordinal) && Uri.TryCreate(returnUrl, UriKind.Absolute, out var absoluteUri))
        {
            var currentUri = NavManager.ToAbsoluteUri(NavManager.Uri);
            if (!string.Equals(absoluteUri.Host, currentUri.Host, StringComparison.OrdinalIgnoreCase))
            {
                return "/";
            }

            var localUrl = absoluteUri.PathAndQuery + absoluteUri.Fragment;
            return IsLocalPath(localUrl) ? localUrl : "/";
        }

        return IsLocalPath(returnUrl) ? returnUrl : "/";
    }

    private static bool IsLocalPath(string url)
    {
        if (!url.StartsWith("/", StringComparison.Ordinal) || url.Any(char.IsControl))
        {
            return false;
        }

        // A lone "/" passes, while "//x" or "/\x" fail because the second character would make
        // them protocol-relative.
        return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
    }
}
