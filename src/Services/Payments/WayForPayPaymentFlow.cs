/*
 * Starts a hosted card payment. It checks the request, builds absolute return and cancel URLs,
 * asks the server through a command handler to create the payment, and then has browser JavaScript
 * post the returned form fields to the payment page. The success URL goes through the API's return
 * endpoint and first carries a placeholder for the order reference, which is filled in once the
 * server has issued it. Each failure is shown in a snackbar and reported as false; true means only
 * that the form was submitted.
 */
using CalnoLix.Models.Commands.Payments;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using Microsoft.Extensions.Configuration;

namespace CalnoLix.WebUI.Services.Payments;

public class WayForPayPaymentFlow : IWayForPayPaymentFlow
{
    private readonly IBrowserCommandHandler<StartWayForPayPaymentCommand, CalnoLix.Models.DTOs.Payments.StartWayForPayPaymentResultDto> startWayForPayPaymentCommandHandler;
    private readonly NavigationManager navigationManager;
    private readonly ISnackbar snackbar;
    private readonly IJSRuntime jsRuntime;
    private readonly IConfiguration configuration;

    public WayForPayPaymentFlow(
        IBrowserCommandHandler<StartWayForPayPaymentCommand, CalnoLix.Models.DTOs.Payments.StartWayForPayPaymentResultDto> startWayForPayPaymentCommandHandler,
        NavigationManager navigationManager,
        ISnackbar snackbar,
        IJSRuntime jsRuntime,
        IConfiguration configuration)
    {
        this.startWayForPayPaymentCommandHandler = startWayForPayPaymentCommandHandler;
        this.navigationManager = navigationManager;
        this.snackbar = snackbar;
        this.jsRuntime = jsRuntime;
        this.configuration = configuration;
    }

    public async Task<bool> TryStartAsync(WayForPayPaymentStartRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Kind))
        {
            this.snackbar.Add("Не указан вид оплаты.", Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(request.UserEmail))
        {
            this.snackbar.Add("Ошибка: пользователь не авторизован.", Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(request.PayloadJson))
        {
            this.snackbar.Add("Не указан payload для оплаты.", Severity.Error);
            return false;
        }

        // An empty or unusable return URL falls back to the current page.
        var returnUrlResolved = this.ResolveAbsoluteUrlOrCurrentPage(request.ReturnUrl);
        // The cancel URL depends on the resolved return URL, so it has to be built after it.
        var cancelUrlResolved = this.ResolveCancelUrl(
            returnUrlResolved,
            request.CancelUrl,
            request.CancelQueryKey,
            request.CancelQueryValue);

        var apiBase = this.ResolveApiBaseUrl();
        // The return URL is escaped so that its own ? and & characters stay inside the single
        // returnUrl parameter.
        var apiReturnUrl = apiBase + "/api/wayforpay/return?returnUrl=" + Uri.EscapeDataString(returnUrlResolved);
        // The placeholder stands in for the order reference, which only exists after the server
        // call below; it is replaced before the form is submitted.
        var successUrl = apiReturnUrl + "&orderReference=__ORDER_REFERENCE__";

        CalnoLix.Models.DTOs.Payments.StartWayForPayPaymentResultDto startResult;

        try
        {
            // Any exception from the command handler, including a non-success server response, is
            // shown and ends the flow with false.
            startResult = await this.startWayForPayPaymentCommandHandler.Handle(new StartWayForPayPaymentCommand
            {
                Kind = request.Kind,
                UserEmail = request.UserEmail,
                UserUid = request.UserUid,
                PayloadJson = request.PayloadJson,
                SuccessUrl = successUrl,
                CancelUrl = cancelUrlResolved
            });
        }
        catch (Exception exception)
        {
            this.snackbar.Add("Не удалось открыть оплату: " + exception.Message, Severity.Error);
            return false;
        }

        // A result with no payment URL, or with no form fields, cannot be submitted.
        if (string.IsNullOrWhiteSpace(startResult?.PaymentUrl)
            || startResult.FormFields == null
            || startResult.FormFields.Count == 0)
        {
            this.snackbar.Add("Не удалось создать платёжную форму.", Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(startResult.OrderReference))
        {
            this.snackbar.Add("Не удалось получить идентификатор платежа.", Severity.Error);
            return false;
        }

        // The returnUrl form field is set, or overwritten, with the success URL that now holds the
        // real order reference.
        var finalReturnUrl = successUrl.Replace("__ORDER_REFERENCE__", startResult.OrderReference);
        startResult.FormFields["returnUrl"] = finalReturnUrl;
        await this.SubmitWayForPayFormAsync(startResult.PaymentUrl, startResult.FormFields);
        return true;
    }

    private async Task SubmitWayForPayFormAsync(string actionUrl, Dictionary<string, string> formFields)
    {
        // Calls the page script function wayforpay.submitForm with the target URL and the fields,
        // so that script must be loaded on the page.
        await this.jsRuntime.InvokeVoidAsync("wayforpay.submitForm", actionUrl, formFields);
    }

    /// <summary>
    /// Uses the API_Prefix setting when it is present and otherwise the app's base URI; the
    /// trailing slash is trimmed so that appending /api/... gives no double slash.
    /// </summary>
    private string ResolveApiBaseUrl()
    {
        var apiPrefix = this.configuration["API_Prefix"];
        var baseUrl = string.IsNullOrWhiteSpace(apiPrefix)
            ? this.navigationManager.BaseUri
            : apiPrefix;

        return baseUrl.TrimEnd('/');
    }

    /// <summary>
    /// Keeps absolute URLs as they are and resolves relative ones against the app's base URI; empty
    /// or unresolvable input gives the current page. Example: with a base path of /app/, league/3
    /// resolves to /app/league/3, while /league/3 resolves from the host root.
    /// </summary>
    private string ResolveAbsoluteUrlOrCurrentPage(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return this.navigationManager.ToAbsoluteUri(this.navigationManager.Uri).ToString();
        }

        if (Uri.TryCreate(url, UriKind.Absolute, out var absolute))
        {
            return absolute.ToString();
        }

        if (Uri.TryCreate(new Uri(this.navigationManager.BaseUri), url, out var resolved))
        {
            return resolved.ToString();
        }

        return this.navigationManager.ToAbsoluteUri(this.navigationManager.Uri).ToString();
    }

    /// <summary>
    /// An explicit cancel URL wins. Otherwise the return URL gets one added query pair,
    /// payment=cancel by default, joined with ? or with &amp; when the URL already has a query.
    /// </summary>
    private string ResolveCancelUrl(
        string returnUrlResolved,
        string? cancelUrlOverride,
        string? cancelQueryKey,
        string? cancelQueryValue)
    {
        if (!string.IsNullOrWhiteSpace(cancelUrlOverride))
        {
            return this.ResolveAbsoluteUrlOrCurrentPage(cancelUrlOverride);
        }

        var key = string.IsNullOrWhiteSpace(cancelQueryKey) ? "payment" : cancelQueryKey;
        var value = string.IsNullOrWhiteSpace(cancelQueryValue) ? "cancel" : cancelQueryValue;
        return QueryHelpers.AddQueryString(returnUrlResolved, key, value);
    }
}

/// <summary>
/// Input to TryStartAsync. Kind, email and payload are required; the URLs and the cancel query pair
/// are optional and fall back as the resolvers describe.
/// </summary>
public class WayForPayPaymentStartRequest
{
    public string Kind { get; set; }

    public string UserEmail { get; set; }

    public string? UserUid { get; set; }

    public string PayloadJson { get; set; }

    public string? ReturnUrl { get; set; }

    public string? CancelUrl { get; set; }

    /// <summary>
    /// Used only when CancelUrl is empty; empty values fall back to payment and cancel.
    /// </summary>
    public string? CancelQueryKey { get; set; }

    public string? CancelQueryValue { get; set; }
}
